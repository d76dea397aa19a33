/*
 * Declares the handler signatures for grid events: column auto-creation, page change, sort, search
 * and pager rendering, each taking the sender plus event arguments.
 */
using System;using System.Collections;using System.Collections.Specialized;using System.Data;
using System.Windows.Forms;using System.Web.UI;using System.Web.UI.WebControls;using System.ComponentModel;using System.ComponentModel.Design;using System.Drawing;
namespace ObneLin.UI.WebControls {
public delegate void ColumnsAutoCreatedEventHandler(object sender,EventArgs e);
public delegate void SmartGridPageChangedEventHandler(object source,SmartGridPageChangedEventArgs e);
public delegate void SmartGridSortEventHandler(object sender,SmartGridSortEventArgs e);
public delegate void SmartGridSearchEventHandler(object sender,SmartGridSearchEventArgs e);
/// <summary>
/// Unlike the others, this handler takes the output writer first and returns bool, so it can report
/// a result to the caller. With several subscribers, invoking it yields only the last handler's
/// return value.
/// </summary>
public delegate bool RenderPagerEventHandler(HtmlTextWriter output,object sender,EventArgs e);
}//End Namespace
