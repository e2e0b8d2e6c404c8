using System;
using System.Globalization;
using System.Xml;


namespace IntegrationServerClient
{
    /// <summary>
    /// Allows access to the Integration Server as a .Net componenet
    /// </summary>
    public class ISWrapper : IDisposable
    {
        /// <summary>
        /// Null until an Init method constructs a provider. Every member except Dispose
        /// dereferences it.
        /// </summary>
        Provider UserProvider;
        /// <summary>
        /// Unknown or missing type names map to IS_NULL. In ExecuteTransactionFromXML such a
        /// parameter matches no case, so its output slot stays null.
        /// </summary>
        DataTypes FindDataType(string Name)
        {
            switch (Name)
            {
                case "Boolean":
                    return DataTypes.IS_BOOL;
                case "Integer":
                    return DataTypes.IS_INTEGER;
                case "Float":
                    return DataTypes.IS_FLOAT;
                case "String":
                    return DataTypes.IS_STRING;
                case "BooleanArray":
                    return DataTypes.IS_BOOL_ARRAY ;
                case "IntegerArray":
                    return DataTypes.IS_INTEGER_ARRAY;
                case "FloatArray":
                    return DataTypes.IS_FLOAT_ARRAY;
                case "StringArray":
                    return DataTypes.IS_STRING_ARRAY;
                case "Array2D":
                    return DataTypes.IS_2DARRAY;
                default:
                    return DataTypes.IS_NULL;
            }
        }

        /// <summary>
        /// The consructor for ISWrapper, used to access the integration server component as a COM/.Net component
        /// provides a .Net interface to the HOSTPUBLISHERTRANSACTIONSERVERLib COM component
        /// </summary>

        public ISWrapper()
        {
        }
        /// <summary>
        /// Initializes the COM Server using COM+
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns>True if sucessful</returns>

        public bool InitCOM(string ServerName)
        {
            // Any exception while creating the COM object becomes false, and UserProvider keeps
            // its previous value.
            try
            {
                UserProvider = new COMProvider(ServerName);
                return true;
            }
            catch
            {
                return false;
            }
        }
 
        /// <summary>
        /// Initializes the COM Server using DCOM sockets
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="PortNumber"></param>
        /// <returns>True if the socket has been established</returns>
        public bool InitSocket(string ServerName, int PortNumber)
        {
            try
            {
                bool success;
                // The connection result comes back through the constructor's out flag. An
                // exception from the constructor also yields false.
                UserProvider = new SocketProvider(ServerName,PortNumber, out success);
                return success;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Initializes the COM server using SOAP over HTTP
        /// </summary>
        /// <param name="Service"></param>
        /// <returns></returns>
        public bool InitSOAP(string Service)
        {
            // Building the proxy only stores the URL, so this returns true without contacting the
            // service. An unreachable service shows up on the first call.
            UserProvider = new SoapProvider(Service);
            return true;
        }
        /// <summary>
        /// Get the State of the serverr.
        /// </summary>
        /// <returns></returns>
        public string State()
        {
            string xml = UserProvider.State();
            return StateFromXML(xml);
        }
        /// <summary>
        /// Gets the name of the currently selected application.
        /// </summary>
        /// <returns></returns>
        public string Application()
        {
            string xml = UserProvider.Application();
            return ApplicationFromXML(xml);
        }
        /// <summary>
        /// Gets the name of the currently selected application.
        /// </summary>
        /// <returns></returns>
        public string Service()
        {
            string xml = UserProvider.Application();
            return ApplicationFromXML(xml);
        }

        /// <summary>
        /// Sets the application name to be accessed.
        /// </summary>
        /// <param name="Name">Name of the application</param>
        public bool SetService(string Name)
        {
            return UserProvider.SetApplication(Name);

        }
        
        /// <summary>
        /// Retrieves a list of available services
        /// </summary>
        /// <param name="List"></param>
        /// <returns></returns>
        public int AvailableServices(out string[] List)
        {
            // Unlike State and Application, malformed XML here throws to the caller instead of
            // returning an empty result.
            string xml = UserProvider.AvailableApplications();
            return ApplicationAvailableFromXML(xml, out List);
        }
        /// <summary>
        /// Gets the glossary of input parameters for the given transaction
        /// </summary>
        /// <param name="TransactionName">name of the transaction required</param>
        /// <param name="Names">out param containing a list of the expected parameter names</param>
        /// <param name="Types">out param that contains the type name of each of the parameters, type names are: Integer, Float, Boolean , IntegerArray ,FloatArray, BooleanArray, StringArray, Array2D</param>
        /// <param name="Rows">out param of how many rows an array has if this parameter is of type XXXArray</param>
        /// <param name="Cols">out param of how many columns an array has if this parameter is of type Array2D</param>
        /// <returns></returns>
        public int TransactionInputMetaData(string TransactionName, out string[] Names, out DataTypes[] Types,out int[] Rows, out int[] Cols)
        {
            int[] Indexes;
            string xmlstr = UserProvider.TransactionMetaData(TransactionName);
            // Returns the parameter count, or -1 if the metadata can't be read. Indexes are parsed
            // but not handed back.
            return TransactionMetaDataFromXML(xmlstr, true, out Names, out Indexes, out Types,out Rows,out Cols);
        }
        /// <summary>
        /// Gets the output parameter names and types of the given transaction
        /// </summary>
        /// <param name="TransactionName">name of the transaction required</param>
        /// <param name="Names">out param containing a list of the expected parameter names</param>
        /// <param name="Types">out param that contains the type name of each of the parameters, type names are: Integer, Float, Boolean , IntegerArray ,FloatArray, BooleanArray, StringArray, Array2D</param>
        /// <param name="Rows">out param of how many rows an array has if this parameter is of type XXXArray</param>
        /// <param name="Cols">out param of how many columns an array has if this parameter is of type Array2D</param>
        /// <returns></returns>

        public int TransactionOutputMetaData(string TransactionName, out string[] Names, out DataTypes[] Types, out int[] Rows, out int[] Cols)
        {
            int[] Indexes;
            string xmlstr = UserProvider.TransactionMetaData(TransactionName);
            return TransactionMetaDataFromXML(xmlstr, false, out Names, out Indexes, out Types, out Rows, out Cols);
        }
        /// <summary>
        /// Returns a list of the available transactions
        /// </summary>
        ///  <param name="List">returns a list of the available transactions</param>
        /// <returns>the number of transactions available</returns>
        public int TransactionAvailable(out string[] List)
        {
            string xmlstr = UserProvider.TransactionsAvailable();
            return TransactionAvailableFromXML(xmlstr, out List);
        }
        /// <summary>
        /// Executes the transaction with teh given input parameters and returns the value of the outputs
        /// </summary>
        /// <param name="TransactionName">The name of the transaction1</param>
        /// <param name="InputValues">the input parameters</param>
        /// <param name="OutPutValues">out value of the returned parameters</param>
        /// <param name="Msg">Human Readbale Error message from COM Server</param>
        /// <returns>true if the transaction was sucessfull</returns>
        public bool ExecuteTransaction(string TransactionName,Object[] InputValues, out Object[] OutPutValues, out string Msg)
        {
            // An empty string means the request could not be built, and Msg already holds the
            // reason.
            string xmlinput = ExecuteTransactionToXML(TransactionName, InputValues, out Msg);
            // An out parameter must be assigned before every return, including the early ones
            // below.
            OutPutValues = null;
            if (xmlinput == "")
                return false;
            string xmloutput;
            if (!UserProvider.ExecuteTransaction(TransactionName, xmlinput, out xmloutput))
            {
                // On a failed call the message comes from the provider, not from the reply XML.
                Msg = GetLastErrorFromXML(UserProvider.GetLastError());
                return false;
            }
            // A value that fails to parse throws out of this method; only a count mismatch reaches
            // this branch.
            if (!ExecuteTransactionFromXML(TransactionName, xmloutput, out OutPutValues))
            {
                Msg = "Error in output parameters";
                    return false;
                }

            return true;
        }
        string StateFromXML(string XMLstring)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                // A null resolver stops a DTD or external entity in the reply from being fetched.
                xDoc.XmlResolver = null;
                xDoc.LoadXml(XMLstring);
                System.Xml.XmlElement root = xDoc.DocumentElement;
                // GetAttribute returns "" when the attribute is missing, so a missing name and
                // unparsable XML both give "".
                return root.GetAttribute("Name");
            }
            catch
            {
                return "";
            }
        }
        string ApplicationFromXML(string XMLstring)
        {
            try
            {
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.LoadXml(XMLstring);
                System.Xml.XmlElement root = xDoc.DocumentElement;
                return root.GetAttribute("Application");
            }
            catch
            {
                return "";
            }
        }
        int ApplicationAvailableFromXML(string XMLstring, out string[] List)
        {
            int i, Count;
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.LoadXml(XMLstring);
            XmlElement root = xDoc.DocumentElement;
            System.Xml.XmlNodeList ApplicationList = root.GetElementsByTagName("Application");
            Count = ApplicationList.Count;
            List = new string[Count];
            for (i = 0; i < ApplicationList.Count; i++)
            {
                XmlElement x = (XmlElement)ApplicationList.Item(i);
                // InnerText undoes entity escapes, so a name sent as "A&amp;B" comes back as "A&B".
                List[i] = x.InnerText;
            }
            return Count;
        }
        /// <summary>
        /// Reads either the Input or the Output parameter list from transaction metadata. Returns
        /// the parameter count, or -1 on any failure.
        /// </summary>
        int TransactionMetaDataFromXML(string XMLstring, bool InputParam, out string[] Names, out int[] Indexes, out DataTypes[] Types, out int[] Rows, out int[] Cols)
        {
            // Outs are nulled before the try so they are assigned on the -1 path.
            Names = null;
            Indexes = null;
            Types = null;
            Rows = null;
            Cols = null;
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.LoadXml(XMLstring);
                System.Xml.XmlElement root = xDoc.DocumentElement, TransactionParameterList;
                // If the Input or Output element is missing, the cast gives null and the next line
                // throws, which ends as -1.
                if (InputParam)
                    TransactionParameterList = (XmlElement)root.SelectSingleNode("Input");
                else
                    TransactionParameterList = (XmlElement)root.SelectSingleNode("Output");
                System.Xml.XmlElement param;
                // GetElementsByTagName also matches Parameter elements nested at any depth below
                // the list.
                System.Xml.XmlNodeList ParamList = TransactionParameterList.GetElementsByTagName("Parameter"), Cparams ;
                int i,Count = ParamList.Count;
                Names = new string[Count];
                Indexes = new int[Count];
                Types = new DataTypes[Count];
                Rows = new int[Count];
                Cols = new int[Count];
                for (i = 0; i < Count; i++)
                {
                    param = (XmlElement)ParamList.Item(i);
                    Names[i] = param.GetAttribute("Name");
                    Types[i] = FindDataType(param.GetAttribute("Type"));
                    // Index must be an integer; anything else throws and the method returns -1.
                    Indexes[i] = Int32.Parse(param.GetAttribute("Index"));
                    // Every type ordered after IS_STRING in DataTypes is treated as an array and
                    // must carry ArrayLen. Scalars keep 0 rows.
                    if (Types[i] > DataTypes.IS_STRING)
                    {
                        Rows[i] = Int32.Parse(param.GetAttribute("ArrayLen"));

                    }
                    // Cols counts the Array2D_Types children. Example: ArrayLen="4" with three
                    // Array2D_Types gives Rows 4 and Cols 3.
                    if (Types[i] == DataTypes.IS_2DARRAY)
                    {
                        Cparams = param.GetElementsByTagName("Array2D_Types");
                        Cols[i] = Cparams.Count;
                    }
                }
                return Count;
             }
            catch
            {
                return -1;
            }
        }
        int TransactionAvailableFromXML(string XMLstring, out string[] TransactionsList)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.LoadXml(XMLstring);

            System.Xml.XmlElement TransElement;
            // Searches the whole document, so TransactionName elements are found at any depth.
            System.Xml.XmlNodeList TransactionList = xDoc.GetElementsByTagName("TransactionName");
            
            int i,Count = TransactionList.Count;
            TransactionsList = new string[Count];
            for (i = 0; i < Count; i++)
            {
                TransElement = (XmlElement)TransactionList.Item(i);
                TransactionsList[i] = TransElement.GetAttribute("Name");
            }
            return Count;
        }
        /// <summary>
        /// Builds the request from input metadata and the values in InputValues, taken in the same
        /// order. Example: &lt;Input&gt;&lt;Parameter Index="1"&gt;5&lt;/Parameter&gt;&lt;Parameter
        /// Index="2"&gt;&lt;Row&gt;a&lt;/Row&gt;&lt;Row&gt;b&lt;/Row&gt;&lt;/Parameter&gt;&lt;/Input&gt;.
        /// </summary>
        string ExecuteTransactionToXML(string TransactionName, Object[] InputValues, out string Msg)
        {         

            int var, Index, ij;
            int[] Indexes;
            DataTypes[] Types;
            string[] Names;
            int[] Rows,Cols;
            int Count;           
            Array Row_1d;
            Object[,] Row_2d;

            string xmlreq = UserProvider.TransactionMetaData(TransactionName);
            Msg = null;
            Count = TransactionMetaDataFromXML(xmlreq, true, out Names, out Indexes, out Types, out Rows, out Cols);
            // Returning "" tells ExecuteTransaction the request could not be built.
            if (Count == -1)
            {
                Msg = "Problem getting input metadata";
                return "";
            }

            // Fewer values than parameters fails. Extra values are ignored, and null InputValues
            // is accepted only when there are no parameters.
            if (Count > ((InputValues == null) ? 0 : InputValues.Length))
            {
                Msg = "Input parameter required";
                return "";
            }
            XmlNode root, InputValue;
            XmlElement param;
            XmlNode subinput, subinput2;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml("<Input/>");
            root = xDoc.DocumentElement;
            for (Index = 0; Index < Count; Index++)
            {
                param = xDoc.CreateElement("Parameter");
                // The Index attribute comes from metadata, while the value comes from the position
                // in InputValues.
                param.SetAttribute("Index", Indexes[Index].ToString());
                InputValue = root.AppendChild(param);
                // The selector is 0 for scalars, 1 when only Rows is set, and 2 when Rows and Cols
                // are both set. Example: Rows 4 and Cols 3 give 2.
                switch (((Cols[Index] == 0) ? 0 : 1) + ((Rows[Index] == 0) ? 0 : 1))
                {
                    case 0:
                        // Numbers are written in the invariant culture, so a float such as 1.5 is
                        // always "1.5".
                        InputValue.InnerText = Convert.ToString(InputValues[Index], CultureInfo.InvariantCulture);
                        break;
                    case 1:
                        {
                            // The value must be an array, such as object[] or int[], with at least
                            // Rows entries.
                            Row_1d = (Array)InputValues[Index];
                            for (var = 0; var < Rows[Index]; var++)
                            {
                                subinput = xDoc.CreateNode(XmlNodeType.Element, "Row", "");
                                subinput.InnerText = Convert.ToString(Row_1d.GetValue(var), CultureInfo.InvariantCulture);
                                InputValue.AppendChild(subinput);
                            }
                        }
                        break;
                    case 2:
                        // The value must be a two-dimensional array of objects or of a reference
                        // type, at least Rows by Cols.
                        Row_2d = (Object[,])InputValues[Index];
                        for (var = 0; var < Rows[Index]; var++)
                        {
                            subinput = xDoc.CreateNode(XmlNodeType.Element, "Row", "");
                            subinput = InputValue.AppendChild(subinput);
                            for (ij = 0; ij < Cols[Index]; ij++)
                            {
                                subinput2 = xDoc.CreateNode(XmlNodeType.Element, "Col", "");
                                subinput2.InnerText = Convert.ToString(Row_2d[var, ij], CultureInfo.InvariantCulture);
                                subinput.AppendChild(subinput2);
                            }
                        }
                        break;
                }
            }

            // The serialized request has no XML declaration.
            return xDoc.InnerXml;


        }

        /// <summary>
        /// Turns a reply into values using the output metadata. Returns false only when the reply's
        /// Parameter count differs from the metadata count.
        /// </summary>
        bool ExecuteTransactionFromXML(string TransactionName, string XMLstring, out Object[] OutPutValues)
        {
            string XMLMetaData;
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            OutPutValues = null;
            xDoc.LoadXml(XMLstring);
            // Matches Parameter elements anywhere in the reply, nested ones included.
            XmlNodeList Parameters = xDoc.GetElementsByTagName("Parameter");
            int[] Indexes;
            DataTypes[] Types;
            string[] Names;
            int[] Rows, Cols;           
            int Count;
            XmlNodeList XMLRows;
            XMLMetaData = UserProvider.TransactionMetaData(TransactionName);
            // A metadata failure gives -1, which never equals a node count, so it also returns
            // false.
            Count = TransactionMetaDataFromXML(XMLMetaData, false, out Names, out Indexes, out Types, out Rows, out Cols);
       
            if (Count != Parameters.Count)
                return false;
            // With no output parameters the result is an empty array, not null.
            OutPutValues = new Object[Count];

            if (Count == 0)
                return true;
            XmlElement param;
            Object[] Row_1d;
            Object[,] Row_2d;
            int i;
            int j,Jstop,var,RowCount;
            for (i = 0; i < Count; i++)
            {
                // Reply parameters are paired with metadata types by position, not by Index.
                param = (XmlElement)Parameters.Item(i);
                switch (Types[i])
                {
                    case DataTypes.IS_BOOL:
                        // Boolean.Parse accepts "true" or "False" in any case but not "1". A parse
                        // failure throws out of ExecuteTransaction.
                        OutPutValues[i] = Boolean.Parse(param.InnerText);
                        break;
                    case DataTypes.IS_INTEGER:
                        OutPutValues[i] = Int32.Parse(param.InnerText);
                        break;
                    case DataTypes.IS_FLOAT:
                        OutPutValues[i] = Single.Parse(param.InnerText, CultureInfo.InvariantCulture);
                        break;
                    case DataTypes.IS_STRING:
                        OutPutValues[i] = param.InnerText;
                        break;
                    case DataTypes.IS_BOOL_ARRAY: 
                    case DataTypes.IS_INTEGER_ARRAY:
                    case DataTypes.IS_FLOAT_ARRAY:
                    case DataTypes.IS_STRING_ARRAY:
                        // The array length comes from the number of Row elements in the reply, not
                        // from ArrayLen.
                        XMLRows = param.GetElementsByTagName("Row");
                        RowCount = XMLRows.Count;
                        Row_1d = new Object[RowCount];
                        for (j = 0; j < RowCount; j++)
                        {
                            // Reusing param is harmless, because the outer loop re-reads it from
                            // Parameters.
                            param = (XmlElement)XMLRows.Item(j);
                            switch (Types[i])
                            {
                                case DataTypes.IS_BOOL_ARRAY: 
                                    Row_1d[j] = Boolean.Parse(param.InnerText);
                                    break;
                                case DataTypes.IS_INTEGER_ARRAY:
                                    
                                        Row_1d[j] = Int32.Parse(param.InnerText);
                                    break;
                                case DataTypes.IS_FLOAT_ARRAY:
                                    Row_1d[j] = Single.Parse(param.InnerText, CultureInfo.InvariantCulture);
                                    break;
                                case DataTypes.IS_STRING_ARRAY:
                                    Row_1d[j] = param.InnerText;
                                    break;
                            }
                        }
                        OutPutValues[i] = Row_1d;
                        break;
                    case DataTypes.IS_2DARRAY:
                        XMLRows = param.GetElementsByTagName("Row");
                        RowCount = XMLRows.Count;
                        // The width comes from metadata. A reply row with more Col elements than
                        // Cols throws, and one with fewer leaves nulls.
                        Row_2d = new Object[RowCount, Cols[i]];
                        for (j = 0; j < RowCount; j++)
                        {

                            param = (XmlElement)XMLRows.Item(j);
                            XmlNodeList C = param.GetElementsByTagName("Col");
                            for (Jstop=C.Count,var = 0; var < Jstop; var++)
                            {
                                param = (XmlElement)C.Item(var);
                                // Two-dimensional values stay strings; they are not converted by
                                // column type.
                                Row_2d[j, var] = param.InnerText;
                            }
                        }

                        OutPutValues[i] = Row_2d;
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// Reads an error element: a nonzero Number attribute returns its Message, and zero returns
        /// "".
        /// </summary>
        string GetLastErrorFromXML(string XMLstring)
        {
            long LError;

            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.LoadXml(XMLstring);
            System.Xml.XmlElement root = xDoc.DocumentElement;
            LError = Int32.Parse(root.GetAttribute("Number"));
            if (LError != 0)
                return root.GetAttribute("Message");
            else
                return "";
        }
        /// <summary>
        /// Terminates the current provider and releases it.
        /// </summary>
        public void Dispose()
        {
            // Clearing the field makes a second Dispose a no-op.
            if (UserProvider != null)
            {
                UserProvider.Terminate();
                UserProvider = null;
            }
        }
    }
}
