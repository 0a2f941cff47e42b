/// <summary>
/// Holds one integer constant, FALLING, whose value is 0.
/// </summary>
public class status {
	public const int FALLING = 0;
}
