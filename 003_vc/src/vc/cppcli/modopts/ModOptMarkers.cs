/*
 * Declares three empty internal classes with no fields and only parameterless constructors.
 */
namespace vc.cppcli.modopts {
    internal class IsChar16_t {
        
        public IsChar16_t() {
        }
    }
    
    internal class IsChar32_t {
        
        public IsChar32_t() {
        }
    }
    
    internal class ThisPointer {
        
        public ThisPointer() {
        }
    }
}
