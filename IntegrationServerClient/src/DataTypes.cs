/*
 * Numbers value kinds 0 to 9: null, four scalars, their arrays, one 2D array.
 */
namespace IntegrationServerClient
{
	/// <summary>
	/// The data Types 
	/// </summary>
	public enum DataTypes
	{
		IS_NULL=0,
		IS_BOOL=1,
		IS_INTEGER=2,
		IS_FLOAT=3,
		IS_STRING=4,
		IS_BOOL_ARRAY=5,
		IS_INTEGER_ARRAY=6,
		IS_FLOAT_ARRAY=7,
		IS_STRING_ARRAY=8,
		IS_2DARRAY=9	
	}
}
