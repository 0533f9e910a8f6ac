// Stand-in for the device microphone: the native voice recorder that, while the game listens, hears
// a voice, records it and plays it back. No sound is taken in or played out: it hears only what a
// Player step or a test's own call gives it (hear). Its answers come later, in frames, like the
// other plug-ins': calls to the game's handlers given to init.
using System;
using UnityEngine;

public static class MicRecorder
{
	public enum MicState { Off, Listening, Recording, PlayingBack }

	public static MicState State { get; private set; }

	static Action _voiceBegan, _voiceEnded, _playbackBegan, _finished;
	// Bumped by each stop, so the answers of a stopped recording are dropped.
	static int _session;

	/// <summary>
	/// The game's handlers, replacing any given before: a voice begins, the voice ends, its
	/// recording starts playing back, and the recording is over (played back, or stopped before).
	/// </summary>
	public static void init(Action voiceBegan, Action voiceEnded, Action playbackBegan, Action finished)
	{
		_voiceBegan = voiceBegan;
		_voiceEnded = voiceEnded;
		_playbackBegan = playbackBegan;
		_finished = finished;
	}

	public static void startListening()
	{
		if (State != MicState.Off) return;
		State = MicState.Listening;
		Debug.Log("MicRecorder.startListening");
	}

	/// <summary>
	/// Stops listening; a recording under way is dropped and reported over on the next frame.
	/// </summary>
	public static void stopListening()
	{
		if (State == MicState.Off) return;
		bool recorded = State != MicState.Listening;
		State = MicState.Off;
		_session++;
		Debug.Log("MicRecorder.stopListening" + (recorded ? ": the recording is dropped" : string.Empty));
		if (recorded) Native.Later(() => Call(_finished));
	}

	/// <summary>
	/// The microphone hears a voice of that many seconds (a call made between frames). While
	/// listening: the voice begins in the coming frame and ends after its length, then the recording
	/// plays back for as long, and the microphone is off until the game listens again. Returns false
	/// (and nothing follows) when the game is not listening.
	/// </summary>
	public static bool hear(float seconds)
	{
		if (State != MicState.Listening)
		{
			Debug.Log("MicRecorder.hear: not listening (" + State + "), the voice goes unheard");
			return false;
		}
		Debug.Log("MicRecorder.hear: a voice of " + seconds + " s");
		State = MicState.Recording;
		int session = _session;
		Native.Later(() =>
		{
			if (session != _session) return;
			Debug.Log("MicRecorder: a voice begins, recording");
			Call(_voiceBegan);
			After(seconds, session, () =>
			{
				Debug.Log("MicRecorder: the voice ends, playing the recording back");
				State = MicState.PlayingBack;
				Call(_voiceEnded);
				Call(_playbackBegan);
				After(seconds, session, () =>
				{
					Debug.Log("MicRecorder: playback over");
					State = MicState.Off;
					Call(_finished);
				});
			});
		}, 0);
		return true;
	}

	// Runs the action on the first frame at least that many seconds from now, in real time (a device
	// records in real time, whatever the game's time scale), unless the recording was stopped.
	static void After(float seconds, int session, Action action)
	{
		float at = Time.realtimeSinceStartup + seconds;
		Action check = null;
		check = () =>
		{
			if (session != _session) return;
			if (Time.realtimeSinceStartup >= at) action(); else Native.Later(check);
		};
		Native.Later(check);
	}

	// A handler on a destroyed script is not called, as a message to a destroyed object goes nowhere.
	static void Call(Action handler)
	{
		if (handler == null || (handler.Target is UnityEngine.Object o && o == null)) return;
		handler();
	}

	internal static void Reset()
	{
		State = MicState.Off;
		_session++;
		_voiceBegan = _voiceEnded = _playbackBegan = _finished = null;
	}
}
