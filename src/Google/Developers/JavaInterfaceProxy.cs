/*
 * Abstract base that passes a Java interface name to Unity's AndroidJavaProxy constructor.
 */
using UnityEngine;

namespace Google.Developers
{
    public abstract class JavaInterfaceProxy : AndroidJavaProxy 
    {
        public JavaInterfaceProxy(string interfaceName) : base(interfaceName)
        {
        }
    }
}
