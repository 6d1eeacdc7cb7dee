/*
 * Translates between product or job names and numeric IDs using fixed if/else chains, attaching a
 * Type to each and, for products, a Team. Each nested class has a name constructor that lowercases
 * its input before matching and an ID constructor that runs the reverse lookup, so the two chains
 * must list the same pairs. Products use IDs 1 to 12 and jobs 1 to 24; any other name or ID throws
 * a plain Exception, so no half-filled object reaches a caller. The outer Variables class only
 * groups these two types and holds no state of its own. WhereClause and Expression are plain
 * holders: a field name with a list of value, data type and operand strings.
 */
using System;
using System.Collections.Generic;

namespace eltaVex.Common.Entities
{
    #region Entities

    #region Variables
    /// <summary>
    /// Variables sent to database
    /// </summary>
    public class Variables
    {
        /// <summary>
        /// Variables default constructor
        /// </summary> 
        public Variables()
        {
        }
        /// <summary>
        /// Product details
        /// </summary>
        public class Product
        {
            /// <summary>
            /// Product ID from database
            /// </summary>
            public int ProductID;
            /// <summary>
            /// Product constructor
            /// </summary>
            /// <param name="name">Name of products/services</param>
            public Product(string name)
            {
                // Lowercasing happens before the try, so a null name throws NullReferenceException
                // here. Name always keeps the lowercased input, so "EForms" stores "eforms".
                Name = name.ToLower();
                try
                {
                    // Reassigning name lowercases it once, so each comparison below ignores case:
                    // "EServicePlus" becomes "eserviceplus" and matches the first branch, and the
                    // later ToLower calls return the same text.
                    name = name.ToLower();
                    // Products 1 to 7 get Type "app" and 8 to 12 get "service"; every product has
                    // Team "xapps" except c4ws. The ID set in each branch must match the branch
                    // with the same name in the int constructor, so that a name maps to an ID and
                    // back to the same name.
                    if (name.ToLower() == "eserviceplus")
                    {
                        ProductID = 1;
                        Type = "app";
                        Team = "xapps";
                    }
                    else if (name.ToLower() == "einspection")
                    {
                        ProductID = 2;
                        Type = "app";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "einspectionplus")
                    {
                        ProductID = 3;
                        Type = "app";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "eforms")
                    {
                        ProductID = 4;
                        Type ="app";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "eservicetech")
                    {
                        ProductID = 5;
                        Type = "app";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "escheduler")
                    {
                        ProductID = 6;
                        Type = "app";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "e360")
                    {
                        ProductID = 7;
                        Type = "app";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "idm")
                    {
                        ProductID = 8;
                        Type = "service";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "eserviceanalytics")
                    {
                        ProductID = 9;
                        Type = "service";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "c4ws")
                    {
                        // The only product whose Team is "extend"; every other branch sets
                        // "xapps".
                        ProductID = 10;
                        Type = "service";
                        Team = "extend";
                    }
                    else if(name.ToLower() == "eservicejob")
                    {
                        ProductID = 11;
                        Type = "service";
                        Team = "xapps";
                    }
                    else if(name.ToLower() == "lms")
                    {
                        ProductID = 12;
                        Type = "service";
                        Team = "xapps";
                    }
                    else
                    {
                        // Any other name, including an empty string, ends here. ProductID stays 0
                        // and Type and Team stay null, but the exception means the caller never
                        // receives this object.
                        throw new Exception("product name is wrong.");
                    }
                }
                catch (Exception)
                {
                    // A bare throw rethrows the same exception with its stack trace, so callers
                    // see the exception from the branch above unchanged.
                    throw;
                }
            }
            /// <summary>
            /// Builds a product from its numeric ID, the reverse of the name constructor: for
            /// example 10 yields Name "c4ws", Type "service" and Team "extend". Valid IDs are 1 to
            /// 12; zero, negatives and anything above 12 throw.
            /// </summary>
            public Product(int productid)
            {
                // ProductID is set before the lookup and again inside the try; both writes store
                // the same argument, so the field holds it whichever branch runs.
                ProductID = productid;
                try
                {

                    ProductID = productid;
                    if (productid == 1)
                    {
                        Name = "eserviceplus";
                        Type = "app";
                        Team = "xapps";
                    }
                    else if (productid == 2)
                    {
                        Name = "einspection";
                        Type = "app";
                        Team = "xapps";
                    }
                    else if (productid == 3)
                    {
                        Name = "einspectionplus";
                        Type = "app";
                        Team = "xapps";
                    }
                    else if (productid == 4)
                    {
                        Name = "eforms";
                        Type = "app";
                        Team = "xapps";
                    }
                    else if (productid == 5)
                    {
                        Name = "eservicetech";
                        Type = "app";
                        Team = "xapps";
                    }
                    else if (productid == 6)
                    {
                        Name = "escheduler";
                        Type = "app";
                        Team = "xapps";
                    }
                    else if (productid == 7)
                    {
                        Name = "e360";
                        Type = "app";
                        Team = "xapps";
                    }
                    else if (productid == 8)
                    {
                        Name = "idm";
                        Type = "service";
                        Team = "xapps";
                    }
                    else if (productid == 9)
                    {
                        Name = "eserviceanalytics";
                        Type = "service";
                        Team = "xapps";
                    }
                    else if (productid == 10)
                    {
                        Name = "c4ws";
                        Type = "service";
                        Team = "extend";
                    }
                    else if (productid == 11)
                    {
                        Name = "eservicejob";
                        Type = "service";
                        Team = "xapps";
                    }
                    else if (productid == 12)
                    {
                        Name = "lms";
                        Type = "service";
                        Team = "xapps";
                    }
                    else
                    {
                        // An ID outside 1 to 12 throws with the same message text as the name
                        // constructor, although here the ID was checked.
                        throw new Exception("product name is wrong.");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            /// <summary>
            /// Name, Type and Team are settable after construction and are not tied to ProductID,
            /// so changing one does not update the others.
            /// </summary>
            public string Name { get; set; }
            public string Type { get; set; }
            public string Team { get; set; }
        }
        /// <summary>
        /// Job Details
        /// </summary>
        public class Job
        {
            /// <summary>
            /// JobID is a public field filled by either constructor from its lookup chain; it is
            /// the value the name constructor derives from the name.
            /// </summary>
            public int JobID;
            /// <summary>
            /// Builds a job from its name, matched without regard to case: "Mail" is lowercased to
            /// "mail", stored as Name, and gives JobID 6 with Type "operational". A null name
            /// throws NullReferenceException inside the try, which the catch rethrows.
            /// </summary>
            public Job(string name)
            {
                try
                {
                    // Name is stored in lowercase before matching, so it holds the normalised
                    // input rather than the caller's spelling.
                    Name = name.ToLower();
                    if (name.ToLower() == "idmupload")
                    {
                        // Each job carries only an ID and a Type of "operational" or "analytical";
                        // jobs have no Team. Each ID from 1 to 24 appears in exactly one branch.
                        JobID = 1;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "servicecheck")
                    {
                        JobID = 2;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "datadeletion")
                    {
                        JobID = 3;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "notclockedout")
                    {
                        JobID = 4;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "transactioncount")
                    {
                        JobID = 5;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "mail")
                    {
                        JobID = 6;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "push")
                    {
                        JobID = 7;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "sms")
                    {
                        JobID = 8;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "syncstaging")
                    {
                        JobID = 9;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "fetchsosarchive")
                    {
                        JobID = 10;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "updatedesc")
                    {
                        JobID = 11;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "newcolumn")
                    {
                        JobID = 12;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "syncemployeename")
                    {
                        JobID = 13;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "apiavailibilityarchive")
                    {
                        // The name is compared exactly as written, here and in the ID constructor
                        // for job 14, so callers must pass this spelling for the lookup to
                        // succeed.
                        JobID = 14;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "instancepush")
                    {
                        JobID = 15;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "instancedump")
                    {
                        JobID = 16;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "documentcount")
                    {
                        JobID = 17;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "autoclockout")
                    {
                        JobID = 18;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "lmsdetails")
                    {
                        JobID = 19;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "visualnotification")
                    {
                        JobID = 20;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "extractalarmcode")
                    {
                        JobID = 21;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "einspectionplusanalytics")
                    {
                        JobID = 22;
                        Type = "analytical";
                    }
                    else if (name.ToLower() == "eserviceplusnotif")
                    {
                        JobID = 23;
                        Type = "operational";
                    }
                    else if (name.ToLower() == "dataarchive")
                    {
                        JobID = 24;
                        Type = "operational";
                    }
                    else
                    {
                        // Any name outside the 24 listed, including an empty string, throws; Name
                        // has already been set but the object is never returned.
                        throw new Exception("Job Name is wrong.");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            /// <summary>
            /// Reverse lookup: an ID from 1 to 24 gives back the lowercase name and Type of the
            /// matching name branch, so 19 gives "lmsdetails" and "analytical". Each pair here must
            /// stay identical to the name constructor so that new Job(new
            /// Job("LMSDetails").JobID).Name equals "lmsdetails".
            /// </summary>
            public Job(int jobid)
            {
                try
                {
                    // JobID is assigned first and then tested, so the branches compare the stored
                    // field rather than the parameter; both hold the same value.
                    JobID = jobid;
                    if (JobID == 1)
                    {
                        Name = "idmupload";
                        Type = "operational";
                    }
                    else if (JobID == 2)
                    {
                        Name = "servicecheck";
                        Type = "analytical";
                    }
                    else if (JobID == 3)
                    {
                        Name = "datadeletion";
                        Type = "analytical";
                    }
                    else if (JobID == 4)
                    {
                        Name = "notclockedout";
                        Type = "analytical";
                    }
                    else if (JobID == 5)
                    {
                        Name = "transactioncount";
                        Type = "analytical";
                    }
                    else if (JobID == 6)
                    {
                        Name = "mail";
                        Type = "operational";
                    }
                    else if (JobID == 7)
                    {
                        Name = "push";
                        Type = "operational";
                    }
                    else if (JobID == 8)
                    {
                        Name = "sms";
                        Type = "operational";
                    }
                    else if (JobID == 9)
                    {
                        Name = "syncstaging";
                        Type = "operational";
                    }
                    else if (JobID == 10)
                    {
                        Name = "fetchsosarchive";
                        Type = "operational";
                    }
                    else if (JobID == 11)
                    {
                        Name = "updatedesc";
                        Type = "operational";
                    }
                    else if (JobID == 12)
                    {
                        Name = "newcolumn";
                        Type = "operational";
                    }
                    else if (JobID == 13)
                    {
                        Name = "syncemployeename";
                        Type = "operational";
                    }
                    else if (JobID == 14)
                    {
                        Name = "apiavailibilityarchive";
                        Type = "operational";
                    }
                    else if (JobID == 15)
                    {
                        Name = "instancepush";
                        Type = "analytical";
                    }
                    else if (JobID == 16)
                    {
                        Name = "instancedump";
                        Type = "analytical";
                    }
                    else if (JobID == 17)
                    {
                        Name = "documentcount";
                        Type = "analytical";
                    }
                    else if (JobID == 18)
                    {
                        Name = "autoclockout";
                        Type = "analytical";
                    }
                    else if (JobID == 19)
                    {
                        Name = "lmsdetails";
                        Type = "analytical";
                    }
                    else if (JobID == 20)
                    {
                        Name = "visualnotification";
                        Type = "operational";
                    }
                    else if (JobID == 21)
                    {
                        Name = "extractalarmcode";
                        Type = "operational";
                    }
                    else if (JobID == 22)
                    {
                        Name = "einspectionplusanalytics";
                        Type = "analytical";
                    }
                    else if (JobID == 23)
                    {
                        Name = "eserviceplusnotif";
                        Type = "operational";
                    }
                    else if (JobID == 24)
                    {
                        Name = "dataarchive";
                        Type = "operational";
                    }
                    else
                    {
                        // IDs of zero, negative or above 24 throw, with a message that names the
                        // ID.
                        throw new Exception("Job ID is wrong.");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            /// <summary>
            /// As in Product, these properties can be reassigned later without changing JobID, and
            /// Type is one of the two strings set above.
            /// </summary>
            public string Name { get; set; }
            public string Type { get; set; }
           
        }
    }
    #endregion

    #region WhereClause
    /// <summary>
    /// Pairs a field name with a list of expressions to test it against. Nothing here validates
    /// either part, so a null name or list is accepted as is.
    /// </summary>
    public class WhereClause
    {
        public WhereClause(string fieldname, List<Expression> fieldvalue)
        {
            FieldName = fieldname;
            // Assigning the list stores a reference to the caller's list, not a copy, so later
            // changes the caller makes to that list show through FieldValue.
            FieldValue = fieldvalue;
        }
        public string FieldName { get; set; }
        public List<Expression> FieldValue { get; set; }

    }
    /// <summary>
    /// One condition: a value held as a string together with a data type and an operand, all three
    /// as plain strings.
    /// </summary>
    public class Expression
    {
        /// <summary>
        /// Stores the three strings unchanged with no null check; the value stays text whatever
        /// DataType says, since no conversion happens here.
        /// </summary>
        public Expression(string value, string datatype, string operand)
        {
            Value = value;
            DataType = datatype;
            Operand = operand;
        }

        public Expression(int notificationid, string datatype, string operand)
        {
        }
        public string Value { get; set; }
        public string DataType { get; set; }
        public string Operand { get; set; }
    }

    #endregion

    #endregion
}
