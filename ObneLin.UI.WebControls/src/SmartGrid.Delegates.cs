/*
 * Declares a shared static string-to-int dictionary in the global namespace, plus delegate
 * signatures for row data binding and client data parsing.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel.Design;
using System.Collections.Generic;


internal class GridRegistry
{
    /// <summary>
    /// It is not initialised here, so it stays null until some code assigns it.
    /// </summary>
    internal static Dictionary<string, int> Entries;
}

namespace ObneLin.UI.WebControls
{
    internal delegate void DataBindDelegate(HtmlTextWriter output,
        object dataR, int number, string[] dataKeyFields, object nextDataRow);

    public delegate void ClientDataParsingEventHandler(
        object sender, ClientDataParsingEventArgs e);
}
