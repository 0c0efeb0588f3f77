using UnityEngine;

public class MusicControl : MonoBehaviour {

  public AudioSource[] music;

  float maxVolume;
  float curVolume;
  float volumeIncrease;
  int previousLevelMusic = -1;

  void Awake() {
    //keeps music playing across scenes
    DontDestroyOnLoad(gameObject);
    music = GetComponents<AudioSource>();

    if (!PlayerPrefs.HasKey("MusicVolume")) {
      PlayerPrefs.SetInt("MusicVolume", 50);
    }

    fadeInMusic(0);
  }

  void Update() {
    // The fade stops once the volume reaches maxVolume. Raising maxVolume above curVolume restarts
    // it.
    if (curVolume < maxVolume) {
      curVolume += volumeIncrease * Time.deltaTime;
      if (curVolume > maxVolume) curVolume = maxVolume;
      setVolume(curVolume);
    }
  }

  public void playMenuMusic() {
    stopAllMusic();
    music[0].Play();
  }
  public void playLevelMusic() {
    // Index 0 is reserved for menu music, so level tracks are drawn from 1 to Length-1. With a
    // single level track, a repeat wraps back to that same track.
    int newTrack = Random.Range(1, music.Length);
    //if its the same as the last level, move one track up or down
    if (newTrack == previousLevelMusic) {
      if (Random.value < 0.5f) newTrack--;
      else newTrack++;
      //if index is 0, make it the end of series
      if (newTrack < 1) newTrack = music.Length - 1;
      //if index goes overboard, make it the start of series
      else if (newTrack > music.Length - 1) newTrack = 1;
    }
    //out of chance, now it plays new track or a neighbouring one
    previousLevelMusic = newTrack;
    stopAllMusic();
    music[newTrack].Play();
  }

  public void setVolume(float newVolume) {
    for (int i = 0; i < music.Length; i++) {
      music[i].volume = newVolume;
    }
  }

  public void stopAllMusic() {
    for (int i = 0; i < music.Length; i++) {
      music[i].Stop();
    }
  }
  public void pauseAllMusic() {
    for (int i = 0; i < music.Length; i++) {
      music[i].Pause();
    }
  }
  public void unpauseAllMusic() {
    for (int i = 0; i < music.Length; i++) {
      music[i].UnPause();
    }
  }
  public void fadeInMusic(int musicNum) {
    curVolume = 0;
    maxVolume = PlayerPrefs.GetInt("MusicVolume") / 100f;
    // The fade takes 100/60 seconds, about 1.67 s, for any volume. Example: at volume 50 the rate
    // is 0.3 per second up to 0.5.
    volumeIncrease = (maxVolume/100f) * 60f;
    setVolume(0);
    // musicNum is ignored, and the fade always starts the menu track.
    playMenuMusic();
  }
}
