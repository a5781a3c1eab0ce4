using System.Resources;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The wizard's texts, from the resource class the product file names (ProductConfig
    /// ResourceString / the languageResource setting).
    /// </summary>
    public class Language
    {
        private readonly ResourceManager _resource;

        public Language(ResourceManager resource)
        {
            _resource = resource;
        }

        public ResourceManager Resource
        {
            get { return _resource; }
        }

        /// <summary>
        /// The text of a key. A key the resources do not have gives the key itself, so a missing
        /// text shows where it is missing instead of an empty label.
        /// </summary>
        public string GetVariable(string key)
        {
            string text = _resource.GetString(key);
            if (text == null)
            {
                SC_Trace.Write("No text for resource key {0}", key);
                return key;
            }
            return text;
        }
    }
}
