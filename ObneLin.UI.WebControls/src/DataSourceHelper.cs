using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Xml;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// Resolves a grid's data source to the rows it enumerates, and the properties of those rows.
    /// </summary>
    internal class DataSourceHelper
    {
        /// <summary>
        /// A list source gives its list (a DataSet the table named by dataMember, else its first),
        /// an XmlElement its child elements, any other enumerable itself.
        /// </summary>
        public static IEnumerable GetResolvedDataSource(object dataSource, string dataMember)
        {
            if (dataSource == null)
                return null;
            DataSet ds = dataSource as DataSet;
            if (ds != null)
            {
                DataTable table = (dataMember != null && dataMember.Length > 0) ? ds.Tables[dataMember] : (ds.Tables.Count > 0 ? ds.Tables[0] : null);
                return table == null ? null : table.DefaultView;
            }
            IListSource listSource = dataSource as IListSource;
            if (listSource != null)
                return listSource.GetList();
            XmlElement element = dataSource as XmlElement;
            if (element != null)
                return element.SelectNodes("*");
            return dataSource as IEnumerable;
        }

        public static PropertyDescriptorCollection GetItemProperties(object dataSource, PropertyDescriptor[] listAccessors)
        {
            return System.Windows.Forms.ListBindingHelper.GetListItemProperties(dataSource, listAccessors);
        }
    }
}
