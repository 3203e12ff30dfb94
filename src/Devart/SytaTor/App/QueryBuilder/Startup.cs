/*
 * Starts the application shell with a new QueryBuilderProductInfo, on a single-threaded apartment
 * thread as Windows Forms requires.
 */
using System;
using System.Windows.Forms;

using Devart.SytaTor;


namespace Devart.SytaTor.App.QueryBuilder
{
	public class Startup
	{
        [STAThread]
        private static void Main(string[] args)
        {
            AppShell.Start(typeof(AppShell), new QueryBuilderProductInfo());
        }      
    }

}
