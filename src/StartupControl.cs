/*
 * Runs once at launch: caps the frame rate at 60, warms all shaders, mutes the music controller,
 * then loads the Intro scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartupControl : MonoBehaviour {

    private MusicControl _musicControl;

    private void Start() {
        Application.targetFrameRate = 60;

        Shader.WarmupAllShaders();

        _musicControl = GameObject.Find("MusicController").GetComponent<MusicControl>();

        _musicControl.setVolume(0);

        SceneManager.LoadScene("Intro");
    }

    private void Update() {
    }

}
