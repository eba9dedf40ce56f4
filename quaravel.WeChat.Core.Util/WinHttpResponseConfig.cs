namespace quaravel.WeChat.Core.Util
{
	/// <summary>
	/// Mutable struct; copies are shallow, so Body's array is shared between copies.
	/// </summary>
	public struct WinHttpResponseConfig
	{
		public int Status;
		
		public string StatusText;
		
		public string Headers;
		
		public byte[] Body;
	}
}
