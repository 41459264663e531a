// Stand-in for NData's EZData.Property / Property<T>: a value holder that tells its bindings when it changes.
using System;
using System.Collections.Generic;

namespace EZData
{
    /// <summary>
    /// Untyped face of a property, as bindings keep them (Dictionary&lt;Type, Property&gt;).
    /// </summary>
    public abstract class Property
    {
        public event Action OnChange;

        /// <summary>
        /// The value boxed, for bindings that do not know the type (text bindings, the screen).
        /// </summary>
        public object GetValue()
        {
            return GetBoxedValue();
        }

        public abstract Type ValueType { get; }

        protected abstract object GetBoxedValue();

        protected void NotifyChange()
        {
            if (OnChange != null)
                OnChange();
        }
    }

    public class Property<T> : Property
    {
        private T _value;

        public new T GetValue()
        {
            return _value;
        }

        /// <summary>
        /// Stores the value and raises OnChange, only when it differs from the held one.
        /// </summary>
        public void SetValue(T value)
        {
            if (EqualityComparer<T>.Default.Equals(_value, value))
                return;
            _value = value;
            NotifyChange();
        }

        public override Type ValueType
        {
            get { return typeof(T); }
        }

        protected override object GetBoxedValue()
        {
            return _value;
        }
    }
}
