/*
 * Copies public property values from one object into a new instance of another type by matching
 * property names through reflection. Same-typed properties are assigned directly. Same-named
 * properties of differing types are converted by a recursive call to the same generic method,
 * which builds the nested objects.
 */
using System;
using System.Data;

namespace eltaVex.eServiceTech.BusinessLogic
{
    public class Mapper
    {
        public static TRes Convert <TIn,TRes>(TIn obj) 
        {
            try
            {
                // TRes needs a public parameterless constructor; otherwise creation throws, and
                // for a non-null source the exception is rethrown.
                var result = Activator.CreateInstance<TRes>();
                var sourceProperties = obj.GetType().GetProperties();
                var resultProperties = result.GetType().GetProperties();
                foreach (var sourceProperty in sourceProperties)
                {
                    foreach (var resultProperty in resultProperties)
                    {
                        if (sourceProperty.Name == resultProperty.Name)
                        {
                            if (sourceProperty.PropertyType == resultProperty.PropertyType)
                            {
                                resultProperty.SetValue(result, sourceProperty.GetValue(obj));
                            }
                            else
                            {

                                // Properties with these two names keep the target's default value
                                // instead of being converted recursively.
                                if (sourceProperty.Name != "EmployeeBreaks" && sourceProperty.Name != "MappedCompaniesServiceCenters")
                                {
                                    var val = sourceProperty.GetValue(obj);
                                    var method = typeof(Mapper).GetMethod("Convert");
                                    // Closes Convert over both declared property types, so the
                                    // nested value is mapped by the same name-matching rules.
                                    var generic = method.MakeGenericMethod(sourceProperty.PropertyType, resultProperty.PropertyType);
                                    var res = generic.Invoke(new Mapper(), new object[] { val});
                                    resultProperty.SetValue(result, res);
                                }

                            }
                        }
                    }
                }
                return result;
            }
            catch(Exception)
            {
                // A null source (a nested property without a value) maps to null for a class TRes;
                // any other failure goes to the caller.
                if (obj == null)
                    return default(TRes);
                throw;
            }
            
          
        }
    }

}
