/*
 * Declares an HTTP method enum whose only member is GET.
 */
namespace Facebook
{
	public enum HttpMethod { GET }
}
