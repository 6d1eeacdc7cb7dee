using System;
using System.Data;

namespace eltaVex.eServiceTech.BusinessLogic
{
    public class Mapper
    {
        /// <summary>
        /// Copies properties whose names match exactly (case-sensitive). Same-typed ones are copied
        /// as they are; differently typed ones are mapped by calling this method recursively. TRes
        /// needs a public parameterless constructor.
        /// </summary>
        public static TRes Convert <TIn,TRes>(TIn obj) 
        {
            try
            {
                var result = Activator.CreateInstance<TRes>();
                var prop1 = obj.GetType().GetProperties();
                var prop2 = result.GetType().GetProperties();
                foreach (var item in prop1)
                {
                    foreach (var item2 in prop2)
                    {
                        if (item.Name == item2.Name)
                        {
                            if (item.PropertyType == item2.PropertyType)
                            {
                                item2.SetValue(result, item.GetValue(obj));
                            }
                            else
                            {

                                // These two properties are left unset on the result when their
                                // types differ.
                                if (item.Name != "EmployeeBreaks" && item.Name != "MappedCompaniesServiceCenters")
                                {
                                    var val = item.GetValue(obj);
                                    var method = typeof(Mapper).GetMethod("Convert");
                                    var generic = method.MakeGenericMethod(item.PropertyType, item2.PropertyType);
                                    // Reflection wraps any exception from the nested call, so a
                                    // failure at any depth ends in the outer catch.
                                    var res = generic.Invoke(new Mapper(), new object[] { val});
                                    item2.SetValue(result, res);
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
