/*
 * Calls the native ODBC driver manager to let the user build a connection string through the
 * driver's own prompt, and lists the data source names registered for the user and for the
 * machine. The private constants are the numeric ODBC handle types, return codes, attribute and
 * completion values that the imported functions take. DriverConnect allocates an environment
 * handle, sets it to ODBC 3 and allocates a connection handle under it. Then it connects and
 * disconnects at once, and frees the handles in reverse order.
 */
using System;
using System.Collections.Generic;


internal static class OdbcUtils
{
	private static short HandleTypeEnvironment = 1;

	private static short HandleTypeConnection = 2;
	
	private static short SuccessWithInfo = 1;

	private static short Error = -1;

	private const short Success = 0;

	private static int AttributeOdbcVersion = 200;

	private static long OdbcVersion3 = 3L;

	private static short DriverCompleteRequired = 3;

	private const string DataSourcesKey = "SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources";

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLFreeHandle(short handleType, IntPtr handle);

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLSetEnvAttr(IntPtr environmentHandle, int attribute, IntPtr value, int stringLength);

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLDisconnect(IntPtr connectionHandle);

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLDriverConnect(IntPtr connectionHandle, IntPtr windowHandle, string inConnectionString, short inConnectionStringLength, System.Text.StringBuilder outConnectionString, short bufferLength, out short outConnectionStringLength, short driverCompletion);

	/// <summary>
	/// Returns the completed connection string from a 2048-character buffer. It returns null only
	/// when the last native call made returned Error. Any other status, even one that is neither
	/// Success nor SuccessWithInfo, returns the buffer's text, which can be empty.
	/// </summary>
	public static string DriverConnect(IntPtr parentWindow)
	{
		IntPtr zero = IntPtr.Zero;
		IntPtr intPtr = IntPtr.Zero;
		short num = 0;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(2048);
		short num1 = OdbcUtils.Error;
		num1 = OdbcUtils.SQLAllocHandle(OdbcUtils.HandleTypeEnvironment, IntPtr.Zero, out zero);
		if (num1 == 0 || num1 == OdbcUtils.SuccessWithInfo)
		{
			num1 = OdbcUtils.SQLSetEnvAttr(zero, OdbcUtils.AttributeOdbcVersion, (IntPtr)OdbcUtils.OdbcVersion3, 0);
			if (num1 == 0 || num1 == OdbcUtils.SuccessWithInfo)
			{
				num1 = OdbcUtils.SQLAllocHandle(OdbcUtils.HandleTypeConnection, zero, out intPtr);
				if (num1 == 0 || num1 == OdbcUtils.SuccessWithInfo)
				{
					// A null input string with DriverCompleteRequired makes the driver manager
					// show its dialogs under parentWindow. The connection is used only to get the
					// completed string, so it is closed right away.
					num1 = OdbcUtils.SQLDriverConnect(intPtr, parentWindow, null, 0, stringBuilder, 2048, out num, OdbcUtils.DriverCompleteRequired);
					OdbcUtils.SQLDisconnect(intPtr);
				}
				OdbcUtils.SQLFreeHandle(OdbcUtils.HandleTypeConnection, intPtr);
			}
		}
		OdbcUtils.SQLFreeHandle(OdbcUtils.HandleTypeEnvironment, zero);
		// num1 holds the status of the last call made. For example, a failed environment
		// allocation ends the chain there, and its status decides the result.
		if (num1 == OdbcUtils.Error)
		{
			return null;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// User data sources come first, then the machine's. A key that is absent is skipped, names
	/// found under both keys appear twice, and the result is empty when neither key exists.
	/// </summary>
	public static string[] GetDataSourceNames()
	{
		List<Microsoft.Win32.RegistryKey> registryKeys = new List<Microsoft.Win32.RegistryKey>(2);
		registryKeys.Add(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources"));
		registryKeys.Add(Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources"));
		List<string> strs = new List<string>();
		foreach (Microsoft.Win32.RegistryKey registryKey in registryKeys)
		{
			if (registryKey == null)
			{
				continue;
			}
			strs.AddRange(registryKey.GetValueNames());
			registryKey.Close();
		}
		return strs.ToArray();
	}
}
