// Stand-in for System.Management.Automation.PSObject (Windows PowerShell's runtime): the result
// object of a pipeline, wrapping the value a command wrote.
namespace System.Management.Automation
{
    public class PSObject
    {
        private readonly object _baseObject;

        public PSObject(object obj)
        {
            this._baseObject = obj;
        }

        public override string ToString()
        {
            return this._baseObject == null ? string.Empty : this._baseObject.ToString();
        }
    }
}
