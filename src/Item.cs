
/// <summary>
/// Two parameterless calls, VoiceActivationStart and VoiceActivationStop, for implementers to
/// handle.
/// </summary>
public interface Item
{
	void VoiceActivationStart();

	void VoiceActivationStop();
}
