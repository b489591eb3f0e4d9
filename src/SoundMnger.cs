/*
 * Plays background music and sound effects through one shared AudioSource, reachable through the
 * static Me. Switching music while a track plays fades the current one out over fadeTime.y seconds
 * in Update before starting the next. Each effect has its own cooldown timer, and looped effects
 * are replayed whenever their elapsed time passes the clip length. Volume multipliers are read
 * from PlayerInfo in Awake, and a zero multiplier makes the play calls do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundMnger : MonoBehaviour {
	
	/// <summary>
	/// Set by the last instance to wake; Me is null before any has.
	/// </summary>
	private static SoundMnger me;
	
	public static SoundMnger Me{
		get{
			return me;
		}
	}
	
	public AudioSource audioPlayer;
	
	public AudioClip[] bgmList;
	
	public AudioClip[] seList;
	
	/// <summary>
	/// x is the time spent fading, y the fade length.
	/// </summary>
	Vector2 fadeTime;
	bool flagFading;
	
	/// <summary>
	/// Per-effect cooldown, with time since the last play in x and the 0.5 s limit in y; it must
	/// stay as long as seList.
	/// </summary>
	Vector2[] seCdList;
	/// <summary>
	/// Parallel to seIndexList: elapsed time in x and clip length in y for each looping effect.
	/// </summary>
	List<Vector2> seLoopList;
	List<int> seIndexList;
	int nowLoopCount;
	
	int nextBgmIndex;
	int nextBgmLoop;
	
	int nowBgmIndex;
	int nowBgmLoopFlag;
	
	float bgmVolumeMultiply;
	float seVolumeMultiply;
	
	/// <summary>
	/// PlayerInfo.Me and seList must already be set when this runs.
	/// </summary>
	void Awake(){
		me = this;
		flagFading = false;
		fadeTime.y = 1.5f; 
		bgmVolumeMultiply = PlayerInfo.Me.SoundState;
		seVolumeMultiply = PlayerInfo.Me.SoundEffectState;
		
		seLoopList = new List<Vector2>();
		seIndexList = new List<int>();
		seCdList = new Vector2[ seList.Length ];
		for( int i=0; i < seList.Length; i ++ ){
			seCdList[ i ] = new Vector2( 0.5f, 0.5f );
		}
		nowLoopCount = 0;
	}
	
	public int NowBgmIndex{
		get{
			return nowBgmIndex;
		}
	}
	
	public int NowBgmLoopFlag{
		get{
			return nowBgmLoopFlag;
		}
	}
	
	public float BgmVolumeMultiply{
		get{
			return bgmVolumeMultiply;
		}
		// Also stops whatever is playing; the new multiplier is used when the next fade ends.
		set{
			bgmVolumeMultiply = value;
			audioPlayer.Stop();
		}
	}
	public float SeVolumeMultiply{
		get{
			return seVolumeMultiply;
		}
		set{
			seVolumeMultiply = value;
		}
	}
	
	/// <summary>
	/// Merges by index into an array as long as the longer list, where null entries keep the old
	/// clip; for example, 3 old clips with 5 new ones, of which [1] is null, give 5 clips with the
	/// old [1].
	/// </summary>
	public void ReplaceBgm( AudioClip[] newBgms ){
		int tmpLength = newBgms.Length;
		AudioClip[] tmpList;
		if( tmpLength > bgmList.Length ){
			tmpList = new AudioClip[ tmpLength ];
		}
		else{
			tmpList = new AudioClip[ bgmList.Length  ];
		}
		for( int i=0; i < bgmList.Length; i ++ ){
			tmpList[ i ] = bgmList[ i ];
		}
		
		for( int i=0; i < tmpLength; i ++ ){
			if( newBgms[i] != null ){
				tmpList[ i ] = newBgms[ i ];
			}
		}
		bgmList = tmpList;
	}
	public void ReplaceSe( AudioClip[] newSes ){
		int tmpLength = newSes.Length;
		AudioClip[] tmpList;
		if( tmpLength > seList.Length ){
			tmpList = new AudioClip[ tmpLength ];
		}
		else{
			tmpList = new AudioClip[ seList.Length  ];
		}
		
		for( int i=0; i < seList.Length; i ++ ){
			tmpList[ i ] = seList[ i ];
		}
		for( int i=0; i < tmpLength; i ++ ){
			if( newSes[i] != null ){
				tmpList[ i ] = newSes[ i ];
			}
		}
		seList = tmpList;
		// Effects past the old end get the expired 0.5 s cooldown that Awake gives the others.
		int cdLength = seCdList.Length;
		Array.Resize( ref seCdList, seList.Length );
		for( int i=cdLength; i < seList.Length; i ++ ){
			seCdList[ i ] = new Vector2( 0.5f, 0.5f );
		}
	}
	
	
	
	
	
	/// <summary>
	/// Fades out like a switch, but index -1 means nothing starts when the fade ends.
	/// </summary>
	public void StopBgm(){
		flagFading = true;
		nextBgmIndex = -1;
		nextBgmLoop = 0;
		fadeTime.x = 0;
	}
	
	/// <summary>
	/// Plays the BGM.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="loopPara">Loop para. == play 1 times</param>
	public void PlayBGM( int index, int loopPara ){
		if( index >= bgmList.Length ){
			return;
		}if( index < 0 ){
			audioPlayer.Stop();
			return;
		}
		if( BgmVolumeMultiply == 0 ){
			return;
		}
		// Starts directly when idle; otherwise it saves the request and begins a fade, so the new
		// track starts about fadeTime.y seconds later.
		if( audioPlayer.isPlaying == false ){
			bool flagLoop = true;
			if( loopPara < 1 ){
				flagLoop = false;
			}
			audioPlayer.loop = flagLoop;
			audioPlayer.clip = bgmList[ index ];
			audioPlayer.Play();
		}
		else{
			flagFading = true;
			nextBgmIndex = index;
			nextBgmLoop = loopPara;
			fadeTime.x = 0;
			
		}
		
		nowBgmIndex = index;
		nowBgmLoopFlag = loopPara;
	}
	
	/// <summary>
	/// se
	/// </summary>
	/// <param name="index">Index.</param>
	public void PlaySoundEffect( int index ){
		if( index < 0 || index >= seList.Length )
			return;
		if( seCdList[ index ].x < seCdList[ index ].y ){
			return;
		}
		if( seVolumeMultiply  == 0 ){
			return;
		}
		audioPlayer.volume = seVolumeMultiply; 
		audioPlayer.PlayOneShot( seList[ index ] ,seVolumeMultiply );
		seCdList[ index ].x = 0;
	}
	/// <summary>
	/// Each index can loop only once at a time; repeats are ignored.
	/// </summary>
	public void PlaySoundEffectLoop( int index ){
		if( index < 0 || index >= seList.Length )
			return;
		for( int i=0; i < nowLoopCount; i ++ ){
			if( seIndexList[ i ] == index ){
				return;
			}
		}
		seIndexList.Add( index );
		seLoopList.Add( new Vector2(0f, seList[ index ].length ) );
		audioPlayer.PlayOneShot( seList[ index ] , seVolumeMultiply );
		nowLoopCount++;
	}
	/// <summary>
	/// Removes the same position from both parallel lists so their indexes stay aligned.
	/// </summary>
	public void StopLoop( int index ){
		for( int i=0; i < nowLoopCount; i ++ ){
			if( seIndexList[ i ] == index ){
				seIndexList.RemoveAt( i );
				seLoopList.RemoveAt( i );
				nowLoopCount--;
				return;
			}
		}
	}
	
	void Update(){
		if( flagFading ){
			fadeTime.x += Time.deltaTime;
			if( fadeTime.x > fadeTime.y ){
				
				//start new Sound
				
				audioPlayer.Stop();
				flagFading = false;
				bool flagLoop = true;
				if( nextBgmLoop < 1 ){
					flagLoop = false;
				}
				audioPlayer.volume = bgmVolumeMultiply;
				if( nextBgmIndex > -1 ){
					audioPlayer.clip = bgmList[ nextBgmIndex ];
					audioPlayer.loop = flagLoop;
					audioPlayer.Play();
				}
			}
			else{
				// Volume falls linearly: with the default 1.5 s fade, at 0.75 s it is half of
				// bgmVolumeMultiply.
				audioPlayer.volume = bgmVolumeMultiply * ( 1f- fadeTime.x / fadeTime.y );
			}
		}
		
		Vector2 loopV;
		// List elements of type Vector2 come back as copies, so the changed timer must be written
		// back to the list.
		for( int i=0; i < nowLoopCount; i ++ ){
			loopV = seLoopList[ i ];
			loopV.x += Time.deltaTime;
			if( loopV.x > loopV.y ){
				loopV.x = 0f;
				audioPlayer.PlayOneShot( seList[ seIndexList[i] ] , seVolumeMultiply );
			}
			seLoopList[ i ] = loopV;
		}
		
		// Array elements are changed in place; each timer stops growing once it reaches its limit.
		for( int i = 0; i < seList.Length; i ++ ){
			if( seCdList[i].x < seCdList[i].y ){
				seCdList[i].x += Time.deltaTime;
			}
		}
		
	}
	
	/// <summary>
	/// Changes the fade length for later fades and any fade already under way.
	/// </summary>
	public void SetFadeTime( float newTime ){
		fadeTime.y = newTime;
	}
}
