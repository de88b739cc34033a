/*
 * Declares an assembly attribute that may be applied repeatedly; its constructor ignores its
 * string argument.
 */
namespace vc.cppcli.attributes.e {
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : global::System.Attribute {
        
        public CppInlineNamespaceAttribute(string namespaceName) {
        }
    }
}
