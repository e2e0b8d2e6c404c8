namespace IntegrationServerClient
{
	/// <summary>
	/// Result codes of the socket exchange.
	/// </summary>
	enum Error
	{
		NO_ERROR=0,
		LOST_CONNECTION=1
	}
}
