using System;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour {

	public enum Team {
		NotSet = 0,
		Team1 = 1,
		Team2 = 2,
		Left = 1,
		Right = 2
	}

	public enum Role {
		Player = 0,
		Chearleader = 1,
		Referee = 2
	}

	public enum GameMode {
		SinglePlayer = 0,
		MultiPlayer = 1
	}

	public static float deltaTime;
	public static float deltaTimeFactor = 1f;
	public static Recorder recorder;
	public static bool playbackModeActive;

	public Ball ball;
	public Basket basket1;
	public Basket basket2;
	public Joypad joypad;
	public Camera mainCamera;
	public AudioSource audioSourceSlomo;

	public int start;
	public int end;
	public int endMatch;
	public int goal;
	public int kickoff;
	public int freethrow;
	public int throwin;
	public int hasBall;
	public Team hasBallTeam;
	public int passTarget;
	public bool isGraveyard;
	public bool isTutor;

	public int[] stat_score = new int[3];
	public int[] stat_fieldgoals = new int[3];
	public int[] stat_3points = new int[3];
	public int[] stat_dunk = new int[3];
	public int[] stat_rebound = new int[3];
	public int[] stat_steal = new int[3];
	public int[] stat_block = new int[3];
	public int[] stat_foul = new int[3];
	public float[] stat_ball = new float[3];

	public static void SetPause(bool pause)
	{
		throw new NotImplementedException();
	}

	public void OnPlayback(bool on)
	{
		throw new NotImplementedException();
	}

	public static void PlayRecordableAudioClip(AudioClip clip, Vector3 position, float volume)
	{
		throw new NotImplementedException();
	}

	public void TryPlayShoeSound()
	{
		throw new NotImplementedException();
	}

	public int rnd(int min, int max)
	{
		throw new NotImplementedException();
	}

	public float distToBall(Stick stick)
	{
		throw new NotImplementedException();
	}

	public bool HasCtrl(int ki, bool onlyHuman)
	{
		throw new NotImplementedException();
	}

	public void RemoveDelegates()
	{
		throw new NotImplementedException();
	}
}
