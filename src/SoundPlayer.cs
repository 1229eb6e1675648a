/*
 * Loads every clip named in audioClips through AudioCenter when the scene starts, keeps the
 * returned ids by name, and plays one per call by looking up the name held in the matching
 * serialized field. Start also publishes the component as the static instance and mutes at once
 * when the saved sound setting is off. Every Play method needs Start to have run and its field's
 * name to be one of audioClips, or the dictionary lookup throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour {
	
	[SerializeField] private string[] audioClips;
	[SerializeField] private string startSound;
	[SerializeField] private string endSound;
	[SerializeField] private string errorSound;
	[SerializeField] private string repeatSound;
	[SerializeField] private string correctSound1;
	[SerializeField] private string correctSound2;
	[SerializeField] private string correctSound3;
	[SerializeField] private string clickSound1;
	[SerializeField] private string clickSound2;
	[SerializeField] private string clickSound3;
	[SerializeField] private string clickSound4;
	[SerializeField] private string clickSound5;
	[SerializeField] private string clickSound6;
	[SerializeField] private string clickSound7;
	[SerializeField] private string tickSound1;
	[SerializeField] private string tickSound2;
	[SerializeField] private string tileHit;
	[SerializeField] private string levelUp;
	public static SoundPlayer soundPlayerInstance;

	/// <summary>
	/// Keys are clip names from audioClips, values the ids AudioCenter.loadSound returned; a
	/// repeated name in audioClips makes Add throw in Start.
	/// </summary>
	private Dictionary<string, int> audioIds = new Dictionary<string, int>();

	// Use this for initialization
	void Start () {
		soundPlayerInstance = this;
		foreach(string audioClip in audioClips){
			audioIds.Add(audioClip, AudioCenter.loadSound(audioClip));
		}
		if(!FilePersistantManager.IsSoundOn()){
			Mute();
		}
	}
	
	public void PlayStartSound() {
		AudioCenter.playSound(audioIds[startSound]);
	}

	public void PlayCorrectSound (int correctNumber) {
		// Only 1, 2 and 3 play a sound; any other number does nothing.
		switch (correctNumber) {
			case 1: AudioCenter.playSound (audioIds[correctSound1]); break;
			case 2: AudioCenter.playSound (audioIds[correctSound2]); break;
			case 3: AudioCenter.playSound (audioIds[correctSound3]); break;
		}
	}

	public void PlayClickSound (int clickNumber) {
		// Numbers 0 to 5 pick clickSound1 to clickSound6; every other value, negatives included,
		// falls to clickSound7.
		switch (clickNumber) {
			case 0: AudioCenter.playSound (audioIds[clickSound1]); break;
			case 1: AudioCenter.playSound (audioIds[clickSound2]); break;
			case 2: AudioCenter.playSound (audioIds[clickSound3]); break;
			case 3: AudioCenter.playSound (audioIds[clickSound4]); break;
			case 4: AudioCenter.playSound (audioIds[clickSound5]); break;
			case 5: AudioCenter.playSound (audioIds[clickSound6]); break;
			default:
				AudioCenter.playSound (audioIds[clickSound7]); break;
		}
	}

	public void PlayEndSound() {
		AudioCenter.playSound(audioIds[endSound]);
	}

	public void PlayErrorSound() {
		AudioCenter.playSound(audioIds[errorSound]);
	}

	public void PlayRepeatSound() {
		AudioCenter.playSound(audioIds[repeatSound]);
	}

	public void PlayTickSound1() {
		AudioCenter.playSound(audioIds[tickSound1]);
	}

	public void PlayTickSound2() {
		AudioCenter.playSound(audioIds[tickSound2]);
	}

	public void PlayTileHitSound() {
		AudioCenter.playSound(audioIds[tileHit]);
	}

	public void PlayLevelUpSound() {
		AudioCenter.playSound(audioIds[levelUp]);
	}

	public void Mute() {
		AudioCenter.Mute();
	}

	public void UnMute() {
		AudioCenter.UnMute();
	}
}
