using System.Collections.Generic;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// Collects attributes into the dictionary it is given instead of writing them as markup.
    /// </summary>
    internal class TempWriter
    {
        private Dictionary<string, object> attributes;

        public TempWriter(Dictionary<string, object> attributes)
        {
            this.attributes = attributes;
        }

        public void AddAttribute(string name, string value)
        {
            attributes[name] = value;
        }
    }
}
