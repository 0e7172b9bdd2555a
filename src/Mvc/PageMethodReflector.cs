/*
 * Finds, by reflection over the assemblies loaded in the application domain, the public instance
 * methods of MVC controller types that carry PageScriptMethodAttribute, and wraps each one in a
 * LogicalMethod. The list is built on first use through LogicalMethods, LogicalMethodCount or
 * GetScriptContent and then kept in a static field. GetScriptContent turns the cached list into a
 * JavaScript data array that it passes to PageMethods.addMethods.
 */
namespace PRINETOR.Web.Mvc
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Web.Mvc;

    internal static class PageMethodReflector
    {
        private static IEnumerable<LogicalMethod> _logicalMethodList = null;

        private static IEnumerable<LogicalMethod> GetLogicalMethods()
        {
            // Only assemblies already loaded at the first call are scanned; assemblies loaded
            // later are not picked up, because the result is cached.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var logicalMethodList = new List<LogicalMethod>();

            for (int i = 0; i < assemblies.Length; i++)
            {
                logicalMethodList.AddRange(GetPageMethodsFromAssembly(assemblies[i]));
            }

            return logicalMethodList;
        }

        private static IEnumerable<LogicalMethod> GetPageMethodsFromAssembly(Assembly assembly)
        {
            var logicalMethodList = new List<LogicalMethod>();

            try
            {
                // If GetTypes throws ReflectionTypeLoadException, the assembly adds no methods,
                // because nothing has been added yet at that point. Any other failure is rethrown,
                // wrapped with the original as the inner exception.
                Type[] allTypes = assembly.GetTypes();

                for (int i = 0; i < allTypes.Length; i++)
                {
                    // IsSubclassOf matches direct and indirect subclasses of Controller, but not
                    // Controller itself.
                    if (allTypes[i].IsSubclassOf(typeof(Controller)))
                    {
                        logicalMethodList.AddRange(GetPageMethodsInfo(allTypes[i]));
                    }
                }
            }
            catch (ReflectionTypeLoadException) { }
            catch (Exception ex)
            {
                throw new Exception("Error occured while retrieving types information.", ex);
            }

            return logicalMethodList;
        }

        private static IEnumerable<LogicalMethod> GetPageMethodsInfo(Type t)
        {
            // Inherited public instance methods are returned as well; their DeclaringType, and so
            // their ControllerName, is the base class that declares them.
            var allMethod = t.GetMethods(BindingFlags.Public | BindingFlags.Instance);
            var logicalMethodList = new List<LogicalMethod>();

            foreach (var v in allMethod)
            {
                PageScriptMethodAttribute psm = v.GetCustomAttribute<PageScriptMethodAttribute>();

                if (psm != null)
                {
                    logicalMethodList.Add(new LogicalMethod(v));
                }
            }

            return logicalMethodList;
        }

        public static IEnumerable<LogicalMethod> LogicalMethods
        {
            get
            {
                if (_logicalMethodList == null)
                {
                    _logicalMethodList = GetLogicalMethods();
                }

                return _logicalMethodList;
            }
        }

        public static int LogicalMethodCount
        {
            get
            {
                return LogicalMethods.Count();
            }
        }

        public static string GetScriptContent()
        {
            if (_logicalMethodList == null)
            {
                _logicalMethodList = GetLogicalMethods();
            }

            var scriptBlockList = new List<string>();

            foreach (var logicalMethod in _logicalMethodList)
            {
                string parameters = "";

                for (int i = 0; i < logicalMethod.Parameters.Count; i++)
                {
                    // Builds a quoted, comma-separated list such as 'id','name'.
                    parameters += (parameters == "" ? "" : ",") + "'" + logicalMethod.Parameters[i].Name + "'";
                }

                scriptBlockList.Add("{controller:'" + logicalMethod.ControllerName + "', method:'" + logicalMethod.Name + "', parameters: [" + parameters + "]}");
            }

            // An entry looks like {controller:'HomeController', method:'Save', parameters:
            // ['id']}; when no methods are found, the array is empty.
            return "var pageMethodsData=[" + string.Join(",", scriptBlockList) + "];" + Environment.NewLine + Environment.NewLine + "    PageMethods.addMethods(pageMethodsData);";
        }
    }
}
