namespace Fleece
{
	/// <summary>
	/// Implemented by anything that reads passages through a Drawstring of its own.
	/// </summary>
	public interface IDrawstring
	{
		Drawstring GetDrawstring();
	}
}
