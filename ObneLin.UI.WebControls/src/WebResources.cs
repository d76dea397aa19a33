using System.Web.UI;

// The grid's images and default style sheet, served through WebResource.axd (see WebResHelper).
[assembly: WebResource("ObneLin.UI.WebControls.img.asc.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.desc.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.add.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.add_d.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.insert.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.insert_d.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.delete.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.delete_d.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.cancel.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.img.cancel_d.gif", "image/gif")]
[assembly: WebResource("ObneLin.UI.WebControls.css.SmartGrid.css", "text/css")]
