using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// It's just a data container for SFX identifiers.
/// </summary>
public class AudioClips {

	//---------------------Data container----------------------:
	public enum Clip{ CollectOrb, PlayerDie, ButtonPlay,PowerUp,WaveEffectOnStart,TwinJumpTap,TwinJumpTapPitch,ScreenRotate,ChangeSide,LeftJumpTap,RightJumpTap};
	
}
