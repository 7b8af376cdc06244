/*
 * Plain data classes with public fields for server response bodies: a generic payload wrapper
 * carrying a ServiceMessage, a ServiceMessage-only variant, and three error shapes with differing
 * field names.
 */
namespace Infra.Communication.Model
{

	/// <summary>
	/// Base response from server for any requests.
	/// </summary>
	public class CommonServerResponseDto<T>
	{
		public T data;
		public ServiceMessage service;
	}

	public class CommonServerErrorResponseDto
	{
		public ServiceMessage service;
	}


	public class JsonErrorResponse
	{
		public int errorCode;
		public string errorMessage;
	}
	public class UserDataErrorResponse
	{
		public int resultCode;
		public string result;
	}
	public class AuthErrorResponse
	{
		public int code;
		public string incidentId;
		public string message;
	}

}
