// Stands in for the Android API (Java.Lang).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        internal readonly object Value;

        public Object() { }
        internal Object(object value) { Value = value; }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }

        public override string ToString() => Value != null ? Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture) : GetType().FullName;
        public override bool Equals(object obj) => Value != null && obj is Object o && o.Value != null ? Value.Equals(o.Value) : ReferenceEquals(this, obj);
        public override int GetHashCode() => Value?.GetHashCode() ?? base.GetHashCode();

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Object(value);
        public static implicit operator Object(long value) => new Object(value);
        public static implicit operator Object(bool value) => new Object(value);
        public static implicit operator Object(double value) => new Object(value);
        public static implicit operator Object(float value) => new Object(value);
        public static explicit operator int(Object value) => Convert.ToInt32(value.Value);
        public static explicit operator long(Object value) => Convert.ToInt64(value.Value);
        public static explicit operator bool(Object value) => Convert.ToBoolean(value.Value);
        public static explicit operator double(Object value) => Convert.ToDouble(value.Value);
        public static explicit operator float(Object value) => Convert.ToSingle(value.Value);
        public static explicit operator string(Object value) => value?.ToString();
    }

    public interface ICharSequence : IEnumerable<char>
    {
    }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) : base(value ?? "") { }
        public IEnumerator<char> GetEnumerator() => ((string)Value).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IRunnable
    {
        void Run();
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class Thread : Object, IRunnable
    {
        readonly Action action;
        public Thread(Action action) { this.action = action; }
        public void Run() => action?.Invoke();
        public virtual void Start() => new System.Threading.Thread(Run) { IsBackground = true }.Start();
    }
}
