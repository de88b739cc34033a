/*
 * Declares a repeatable assembly attribute whose constructor discards the single string it
 * receives.
 */
namespace vc.cppcli.attributes.c {
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : global::System.Attribute {
        
        public CppInlineNamespaceAttribute(string namespaceName) {
        }
    }
}
