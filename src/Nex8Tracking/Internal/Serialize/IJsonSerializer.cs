namespace Nex8Tracking.Internal.Serialize
{
	/// <summary>
	/// An object that writes itself as a JSON string.
	/// </summary>
	public interface IJsonSerializer
	{
		/// <summary>
		/// The object as JSON text.
		/// </summary>
		string ToJsonString();
	}
}
