/*
 * Declares plain option enums for activation, editing, selection, search, sort and alignment
 * settings; None is listed first where present, so it is the default value.
 */
using System;using System.Collections;using System.Collections.Specialized;using System.Data;
using System.Windows.Forms;using System.Web.UI;using System.Web.UI.WebControls;using System.ComponentModel;using System.ComponentModel.Design;using System.Drawing;
namespace ObneLin.UI.WebControls{
public enum ActiveMode{Active,Edit,Fast}
public enum EditMode{Embedding,InPlace}
public enum SelectionMode{None,Single,Multiple}//Single Selection or Multiple Selection
public enum SearchOption{Client,Server,Custom}
public enum SortOption{Client,Server}
/// <summary>
/// Inside this namespace, this type takes precedence over the imported
/// System.Web.UI.WebControls.VerticalAlign.
/// </summary>
public enum VerticalAlign{Middle,Baseline,Bottom,Top}
public enum SortDirection{None,Asc,Desc}
}
