/*
 * Builds the battle arena from BattleSettings: picks a stage prefab, instantiates it as a child,
 * scales the walls and this object by the stage size, and passes that size to the camera as its
 * wall limit.
 */
using System;
using UnityEngine;

public class StageSetupControl : MonoBehaviour {

    public GameObject walls;
    public GameObject[] stages;

    private int _stageNum;
    private float _stageSize;
    GameObject curStage;

    /// <summary>
    /// Static, so the last random pick survives scene reloads and the next random stage can differ
    /// from it.
    /// </summary>
    private static int previousRandom = -1;
    private void Start() {
        BattleSettingsControl battleSettings = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>();

        _stageNum = battleSettings.stageNum;
        _stageSize = battleSettings.stageSize;

        int maxStages;
        if (battleSettings.gameMode == "solo") {
            maxStages = 3;
        } else {
            maxStages = 4;
        }

        // Stage 5 means random: an int upper bound of maxStages+1 picks 0 to maxStages inclusive.
        // A repeat of the last pick shifts one either way and wraps; with maxStages 3 and last
        // pick 3, a 3 shifted up becomes 0.
        if (_stageNum == 5) {
            _stageNum = UnityEngine.Random.Range(0, maxStages+1);
            if (_stageNum == previousRandom) {
                if (UnityEngine.Random.value < 0.5f) {
                    _stageNum -= 1;
                } else {
                    _stageNum += 1;
                }
                if (_stageNum < 0) {
                    _stageNum = maxStages;
                } else if (_stageNum > maxStages) {
                    _stageNum = 0;
                }
            }
            previousRandom = _stageNum;
        }

        curStage = Instantiate(stages[_stageNum], transform.position, transform.rotation) as GameObject;
        curStage.transform.SetParent(transform);

        walls.transform.localScale = new Vector3(_stageSize, _stageSize, 1);
        transform.localScale = new Vector3(_stageSize, _stageSize, 1);

        GameObject.Find("CameraController").GetComponent<CameraControl>().setWallLimit(_stageSize);
    }

}
