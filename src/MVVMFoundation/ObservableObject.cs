/*
 * A base for view models that raise PropertyChanged by name; subclasses call RaisePropertyChanged
 * from their setters. VerifyPropertyName checks a name against the object's properties, and
 * callers compiled without DEBUG drop their calls to it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace MVVMFoundation
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        protected ObservableObject()
        {
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a handler removed after the null check cannot
            // make the call fail.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        [Conditional("DEBUG"), DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
	        // A null or empty name passes, and so does any name that TypeDescriptor finds on this
	        // object.
	        if (!string.IsNullOrEmpty(propertyName) && TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;
                // The property defaults to false and has a private setter, so only an override can
                // make this throw.
                if (this.ThrowOnInvalidPropertyName)
                    throw new ArgumentException(msg);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
