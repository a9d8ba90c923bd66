using System.Windows.Forms;

namespace PELDEBEX.Client.Framework
{
        /// <summary>
        /// The base of the client's windows.
        /// </summary>
        public class BaseForm : Form
        {
                /// <summary>
                /// Hooks the window up to the client; a window overrides it to add its own handlers.
                /// </summary>
                public virtual void RegisterHandlers()
                {
                }
        }
}
