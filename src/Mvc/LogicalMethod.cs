/*
 * Wraps one reflected controller method and turns it into JavaScript client stubs.
 * GetStaticContent emits a PageMethods.<Controller>.<Method> function that forwards its arguments
 * to a method on PageMethods.instance. GetPrototypeContent emits that method on
 * PageMethods.prototype, and it passes the controller name, the method name and an object of named
 * arguments to this.invoke. Both use the parameter text built by GetParameterDefinition, so the
 * two stubs share the same argument order.
 */
namespace PRINETOR.Web.Mvc
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    internal class LogicalMethod
    {
        private MethodInfo _method;

        public LogicalMethod(MethodInfo method)
        {
            this._method = method;

            this.Name = method.Name;
            // Uses the declaring type's full class name, so a class named HomeController yields
            // "HomeController", not "Home".
            this.ControllerName = method.DeclaringType.Name;
            this.Parameters = new List<ParameterInfo>(method.GetParameters());
        }

        public string Name { get; private set; }
        public string ControllerName { get; private set; }
        public IList<ParameterInfo> Parameters { get; private set; }

        public string GetStaticContent()
        {
            var paramDefinition = new StringBuilder();
            var innerDefinition = new StringBuilder();

            GetParameterDefinition(paramDefinition, innerDefinition);

            // For HomeController.Save(id) this gives PageMethods.HomeController.Save =
            // function(url,id,onSucess, ...), whose body calls
            // PageMethods.instance.HomeController_Save with the same arguments.
            return "PageMethods." + ControllerName + "." + Name + " = function(" + paramDefinition.ToString() + "){ \r\n" +
                   "         PageMethods.instance." + ControllerName + "_" + Name + "(" + paramDefinition.ToString() + "); \r\n }";
        }

        public string GetPrototypeContent()
        {
            var paramDefinition = new StringBuilder();
            var innerDefinition = new StringBuilder();

            GetParameterDefinition(paramDefinition, innerDefinition);

            return "PageMethods.prototype." + ControllerName + "_" + Name + " = function(" + paramDefinition.ToString() + "){ \r\n" +
                   "    this.invoke('" + ControllerName + "','" + Name + "'," + innerDefinition.ToString() + ") \r\n}";
        }

        /// <summary>
        /// Builds the JavaScript parameter list and the matching object literal. Example: for (id,
        /// name) the list is "url,id,name" followed by the callback arguments. The literal is
        /// "{id:id,name:name}" followed by the same callback arguments.
        /// </summary>
        private void GetParameterDefinition(StringBuilder paramDefinition, StringBuilder innerDefinition)
        {
            paramDefinition.Clear();
            innerDefinition.Clear();

            paramDefinition.Append("url,");
            innerDefinition.Append("{");

            foreach (var parameter in Parameters)
            {
                paramDefinition.Append(parameter.Name + ",");
                innerDefinition.Append(parameter.Name + ":" + parameter.Name);

                // Adds a comma after every parameter except the last, so the braces hold no
                // trailing comma; with no parameters the literal is just "{}".
                if (Parameters.IndexOf(parameter) != Parameters.Count - 1)
                {
                    innerDefinition.Append(",");
                }
            }

            innerDefinition.Append("},");
            paramDefinition.Append("onSucess, onFailed, scope, timeout,verb, headers");
            innerDefinition.Append("onSucess, onFailed, scope, timeout,verb, headers");
        }
    }
}
