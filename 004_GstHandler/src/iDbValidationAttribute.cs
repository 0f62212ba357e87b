/*
 * Defines validation over an object's field or method, with each overload receiving a
 * caller-supplied list for error messages.
 */
namespace GstHandler
{
    using System.Collections.Generic;
    using System.Reflection;

    public interface IDbValidationAttribute
    {
        void Validate(object o, FieldInfo FieldInfo, IList<string> errors);
        void Validate(object o, MethodInfo methodInfo, IList<string> errors);
    }
}
