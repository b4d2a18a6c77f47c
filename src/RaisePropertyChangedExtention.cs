/*
 * Helpers for raising PropertyChanged: an extension on the event delegate fires it with a property
 * name taken from the caller's member name or from a lambda such as () => X1. A debug-only check
 * confirms that a name exists on the object.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using System.Diagnostics;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.Controls
{
    public static class RaisePropertyChangedExtention
    {
        /// <summary>
        /// Calls to this method are dropped from builds that do not define DEBUG. In debug builds,
        /// an unknown name throws with a localized message followed by the name.
        /// </summary>
        [Conditional("DEBUG"), DebuggerStepThrough]
        public static void VerifyPropertyName(
            INotifyPropertyChanged notifyingObject, String propertyName)
        {
            if (TypeDescriptor.GetProperties(notifyingObject)[propertyName] == null)
            {
                throw new System.Exception(Strings.ResourceManager.GetString("PatternedLine_Invalid_Property_Name") + propertyName);
            }
        }

        public static void RaiseEvent(
            this PropertyChangedEventHandler eventHandler,
            INotifyPropertyChanged notifyingObject,
            [CallerMemberName]String propertyName = "")
        {
            // Copying to a local means the null check and the call use the same delegate instance.
            PropertyChangedEventHandler handler = eventHandler;
            if (handler != null)
            {
                handler(notifyingObject,
                    new PropertyChangedEventArgs(propertyName));
            }
        }

        public static void RaiseEvent<T>(
            this PropertyChangedEventHandler eventHandler,
            INotifyPropertyChanged notifyingObject,
            Expression<Func<T>> property)
        {
            string propertyName = GetPropertyName(property);
            RaiseEvent(eventHandler, notifyingObject, propertyName);
        }

        /// <summary>
        /// For () =&gt; X1 the body is a member access and "X1" is returned. When the lambda's type
        /// forces a conversion, such as a double property read as object, the body is a
        /// UnaryExpression that wraps the member access. Any other body yields an empty string.
        /// </summary>
        public static string GetPropertyName(LambdaExpression lambdaExpression)
        {
            MemberExpression memberExpression;
            if (lambdaExpression.Body is UnaryExpression)
            {
                var unaryExpression =
                 lambdaExpression.Body as UnaryExpression;
                memberExpression =
                 unaryExpression.Operand as MemberExpression;
            }
            else
            {
                memberExpression =
                 lambdaExpression.Body as MemberExpression;
            }

            if (memberExpression != null)
            {
                return memberExpression.Member.Name;
            }

            return "";
        }
    }
}
