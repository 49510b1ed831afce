/*
 * Drives two music sources from game state. The looping intro gives way to the main track on the
 * player's first input, endless mode raises pitch toward 1.5 in its last 10 seconds, survivor mode
 * steps pitch up over time, and volumes fade during initialize and game over.
 */
using UnityEngine;

public class MusicHandler : MonoBehaviour
{
	public AudioSource audioSourceLoopingIntroMusic;
	public AudioSource audioSourceMainMusic;

	private PlayerInput playerInput;
	
	// Use this for initialization
	void Start ()
	{
		playerInput = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInput>();
        if (GameGlobals.gameMode == GameGlobals.GameModes.survivor)
            InvokeRepeating("SpeedUpMusic", 30, 20);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The endless pitch blend sits in the else branch, so it skips the frame in which the
		// intro switches to the main track.
		if (audioSourceLoopingIntroMusic.isPlaying && playerInput.isInitalInputPressed)
		{
			audioSourceLoopingIntroMusic.Stop();
			audioSourceMainMusic.Play();
		}
		else
			if (GameGlobals.gameMode == GameGlobals.GameModes.endless)
			{
				var timeLeft = GameGlobals.endTime - Time.time;
				if (timeLeft < 10)
					audioSourceMainMusic.pitch = Mathf.Lerp(audioSourceMainMusic.pitch, 1.5f, Time.deltaTime * 0.1f);
				else
					audioSourceMainMusic.pitch = Mathf.Lerp(audioSourceMainMusic.pitch, 1f, Time.deltaTime * 0.8f);
			}
		if (GameGlobals.gameState == GameGlobals.GameState.initialize)
			audioSourceLoopingIntroMusic.volume = Mathf.Lerp(audioSourceLoopingIntroMusic.volume, 0.5f, Time.deltaTime * 0.4f);
		else
			if (GameGlobals.gameState == GameGlobals.GameState.gameOver)
				audioSourceMainMusic.volume = Mathf.Lerp(audioSourceMainMusic.volume, 0f, Time.deltaTime * 1f);
	}
    /// <summary>
    /// Starting at pitch 1, every 20 s from 30 s after Start this adds 0.025, clamped to 1..1.5, so
    /// the cap is reached on the 20th step, at about 410 s.
    /// </summary>
    void SpeedUpMusic()
    {
        audioSourceMainMusic.pitch += 0.025f;
        audioSourceMainMusic.pitch = Mathf.Clamp(audioSourceMainMusic.pitch, 1f, 1.5f);
        
	  }
}
