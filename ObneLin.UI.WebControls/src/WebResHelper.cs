/*
 * Builds a client resource URL by resource type. Behaviour files always come from embedded
 * assembly resources, while images and stylesheets use the grid's path prefix when set and fall
 * back to embedded resources otherwise.
 */
namespace ObneLin.UI.WebControls
{
    internal enum ResType
    {
        Htc,
        Img,
        Css
    }

    internal class WebResHelper
    {
        private const string ClientPath = "/sw_client/smartgrid/";
        public static string GetUrl(SmartGrid grid, string res, ResType rt)
        {
            System.Web.UI.Page p = grid.Page;
            if (rt==ResType.Htc)
            {
                // The resource name is the namespace and folder prefix followed by res, so res
                // must equal the embedded file's name.
                return p.ClientScript.GetWebResourceUrl(typeof(SmartGrid), "ObneLin.UI.WebControls.htc." + res);
            }
            else if (rt==ResType.Img)
            {
                if (grid.ImgPath != string.Empty)
                {
                    // The prefix is joined without a separator: ImgPath "images/" and res "up.gif"
                    // give "images/up.gif".
                    return grid.ImgPath + res;
                }
                else
                {
                    return p.ClientScript.GetWebResourceUrl(typeof(SmartGrid), "ObneLin.UI.WebControls.img." + res);
                }
            }
            else
            {
                // Every type other than Htc and Img, which leaves Css, ends up in this branch.
                if (grid.CssPath != string.Empty)
                {
                    return grid.CssPath + res;
                }
                else
                {
                    return p.ClientScript.GetWebResourceUrl(typeof(SmartGrid), "ObneLin.UI.WebControls.css." + res);
                }
            }
        }
    }
}
