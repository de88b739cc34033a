using System.Threading;

namespace WelsaTro {
    public sealed class AtomicBool 
    {
        private int _value;
        public AtomicBool(bool initialValue = false)
        {
            _value = initialValue ? 1 : 0;
        }
        public bool Get()
        {
            return Interlocked.CompareExchange(ref _value, 0, 0) == 1;
        }
        public void Set(bool value)
        {
            Interlocked.Exchange(ref _value, value ? 1 : 0);
        }
        public void Reset()
        {
            Interlocked.Exchange(ref _value, 0);
        }
    }
}
