namespace Fleece
{
	/// <summary>
	/// Jumper.UpdateAll calls ValidateJumper on every live object implementing this.
	/// </summary>
	public interface IJumperValidateable
	{
		void ValidateJumper();
	}
}
