// Plain stand-in for the DevExpress reporting library, which is not served here;
// it holds only the members this project calls.
using System.Collections.ObjectModel;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    // Count, Add(Parameter) and the index by position come from Collection<Parameter>.
    public class ParameterCollection : Collection<Parameter>
    {
        public Parameter this[string name]
        {
            get
            {
                foreach (Parameter p in this)
                {
                    if (p != null && string.Equals(p.Name, name, StringComparison.Ordinal))
                    {
                        return p;
                    }
                }
                throw new KeyNotFoundException("The report has no parameter named '" + name + "'.");
            }
        }
    }
}
