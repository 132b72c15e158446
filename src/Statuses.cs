/// <summary>
/// Keys of GooglePlaySignIn's waiting texts.
/// </summary>
public enum Statuses
{
	TryingToConnectToRoom,
	ConnectedToRoom
}
