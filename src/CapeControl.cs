/*
 * Sets a team color on the inner cape sprites by index into teamColors. On kill, it paints the
 * outer_outline of every child transform red.
 */
using UnityEngine;

public class CapeControl : MonoBehaviour {
    public GameObject[] outerCape;
    public GameObject[] innerCape;
    public Color[] teamColors;

    public Color getCapeColor(int teamNum) {
        // teamNum must be a valid index into teamColors.
        return teamColors[teamNum];
    }

    public void setCapeColor(int teamNum) {
        for (int i = 0; i < innerCape.Length; i++) {
            innerCape[i].GetComponent<SpriteRenderer>().color = teamColors[teamNum];
        }
    }

    private void setOutlineColor(bool kill = false) {
        float adjustRed = 0f;
        foreach (Transform team in this.transform) {
            // adjustRed stays 0, so each outline becomes pure red (1, 0, 0). Every direct child
            // must have an outer_outline child.
            team.Find("outer_outline").GetComponent<SpriteRenderer>().color = new Color(1f, adjustRed, adjustRed);
        }
    }

    public void kill() {
        setOutlineColor();

    }
}
