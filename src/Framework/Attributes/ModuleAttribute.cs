using System;

namespace PELDEBEX.Client.Framework.Attributes
{
        /// <summary>
        /// Names the client module a window belongs to.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class)]
        public sealed class ModuleAttribute : Attribute
        {
                public ModuleAttribute(string name)
                {
                        Name = name;
                }

                public string Name { get; }
        }
}
