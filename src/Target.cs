/// <summary>
/// Every body part and weapon of a fighter, so the fighter can reach them all through one type.
/// </summary>
public interface Target {
	void kill(bool undoColl = true);
	void stopVelocity();
	void toggleCollider(bool newState);
	int getHealth();
	void setHealth(int newHealth);
	int getDamage();
	string getMaterial();
}
