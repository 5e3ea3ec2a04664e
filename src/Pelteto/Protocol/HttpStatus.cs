/*
 * Decides whether an HTTP status counts as success. Only 200, 201 and 304 do, so 204 or any
 * unlisted code fails.
 */
namespace Pelteto.Protocol
{
	public static class HttpStatus
	{
		public static bool isSucceeded(int code)
		{
			return isSucceeded((Code)code);
		}

		public static bool isSucceeded(Code code)
		{
			return code == Code.Ok || code == Code.Created || code == Code.NotModified;
		}

		public enum Code
		{
			// 2xx Success
			Ok = 200,
			Created = 201,

			// 3xx Redirection
			NotModified = 304,

			//4xx ClientError
			RequestTimeout = 408,

			ConnectionFailed = 599,
		}
	}
}
