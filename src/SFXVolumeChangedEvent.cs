/// <summary>
/// Carries a new volume level and the sound category it applies to.
/// </summary>
public class SFXVolumeChangedEvent : GameEvent {
	public float newVolume;
	public SoundType soundType;
}
