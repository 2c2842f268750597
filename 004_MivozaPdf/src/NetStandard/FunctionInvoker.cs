/*
 * Plain mutable holder for two object references and two numbers, each reached through a
 * read-write property that stores and returns its backing field unchanged, with no validation, so
 * null or any value is kept as given.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class FunctionInvoker
    {
        DiskCollection m_DiskCollection;
        ViewSet m_ViewSet;
        /// <summary>
        /// Both numeric fields stay at zero until their property is set.
        /// </summary>
        uint m_uintValue;
        int m_intValue;

        internal FunctionInvoker()
        {
        }

        internal DiskCollection OpenPane
        {
            get
            {
                return this.m_DiskCollection;
            }
            set
            {
                this.m_DiskCollection = value;
            }
        }

        internal ViewSet ExtractDomain
        {
            get
            {
                return this.m_ViewSet;
            }

            set
            {
                this.m_ViewSet = value;
            }
        }

        internal uint DeployContext
        {
            get
            {
                return this.m_uintValue;
            }

            set
            {
                this.m_uintValue = value;
            }
        }

        internal int ShowControl
        {
            get
            {
                return this.m_intValue;
            }

            set
            {
                this.m_intValue = value;
            }
        }
    }
}
