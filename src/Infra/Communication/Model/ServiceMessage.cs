namespace Infra.Communication.Model
{

	/// <summary>
	/// Internal server error response.
	/// </summary>
	public class ServiceMessage
	{
		/// <summary>
		/// Shared instance; its fields are public and writable, so changing them affects every
		/// user.
		/// </summary>
		public static readonly ServiceMessage Empty = new ServiceMessage();

		/// <summary>
		/// Numeric error which be got from internal server.
		/// </summary>
		public long errorCode;

		/// <summary>
		/// Description of numeric error.
		/// </summary>
		public string errorDescription;

		public long code;

		public string error_desc;

		/// <summary>
		/// An errorCode of zero counts as unset and falls back to code. For example, errorCode 0
		/// with code 42 gives 42.
		/// </summary>
		public long ErrorCode
		{
			get { return errorCode == 0 ? code : errorCode; }
		}

		/// <summary>
		/// An empty errorDescription falls back to error_desc.
		/// </summary>
		public string Error_desc
		{
			get { return !string.IsNullOrEmpty(errorDescription) ? errorDescription : error_desc; }
		}
	}

}
