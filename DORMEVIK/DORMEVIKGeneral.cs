/*
 * Loads table libraries listed in the DORMEVIK.CFG.XML file that sits next to the executing
 * assembly, and lets a grid export values chosen from their tables. ReadConfig creates one
 * instance of each library by reflection. It asks that instance to load each table file from the
 * Tabele subdirectory, and collects the resulting TableHandler objects into a RodzajNakladu entry.
 * Each library type must expose the members this class itself declares: a public
 * LoadTable(string), a ReadTable(int) and a public tabHandler field. RodzajeNakladu stays null
 * until ReadConfig has run. Export raises the static ExportReady event and can then close the
 * calling form.
 */
namespace DORMEVIK
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Collections.Generic;
	using DORMEVIK.ConfigReader;
	
	public class DORMEVIKGeneral
	{
		private class Const
		{
			public const string DIR_TABELE = "Tabele";

			public const string ConfigFileName = "DORMEVIK.CFG.XML";
		}

		private class Errors
		{
			public const string DLL_NOT_FOUND = "Biblioteka nie zostala znaleziona.";

			public const string DLL_LOAD = "Błąd wczytywania biblioteki.";

			public const string FILE_LOAD = "Błąd wczytania pliku.";
		}

		/// <summary>
		/// Pairs a library instance and its runtime type with the TableHandlers it loaded; the
		/// order of Pliki sets the index that ReadTable passes to the library.
		/// </summary>
		public class RodzajNakladu
		{
			private object obj;
			
			private Type typ;

			protected string FileExt = "";
			
			public string NazwaRNkod;

			public string NazwaRNShown;

			public List<TableHandler> Pliki;


			public RodzajNakladu(string nazwaKod, string nazwaShow, List<TableHandler> lst, object obj, Type typ)
			{
				this.NazwaRNkod = nazwaKod;
				this.NazwaRNShown = nazwaShow;
				this.Pliki = lst;
				this.obj = obj;
				this.typ = typ;
			}

			public object Biblioteka
			{
				get
				{
					return obj;
				}
			}

			public Type TypBiblioteki
			{
				get
				{
					return typ;
				}
			}

			/// <summary>
			/// Returns the display name, so list controls that show these objects display
			/// NazwaRNShown.
			/// </summary>
			public override string ToString()
			{
				return NameRNShow;
			}

            public string NameRNShow
            {
                get
                {
                    return NazwaRNShown;
                }
            }
		}
		
		private string assemblyPath;

		private List<RodzajNakladu> rdzNakladu;

		private bool closeOnExport;
		
		
		#region Events
		
		/// <summary>
		/// LoadDllTable reads this public field by name through reflection right after calling
		/// LoadTable, so renaming it breaks loading.
		/// </summary>
		public TableHandler tabHandler;
		
		
		public class ExportData : EventArgs
		{
			public string Name = string.Empty;

			public string Desc = string.Empty;

			public string DetailName = string.Empty;

			public string DetailValue = string.Empty;

			public string ValueName = string.Empty;

			public double Value;

			public Table.Metric Unit = new Table.Metric();
			
			public override string ToString ()
			{
				return Name + "\n" + Desc + "\n" + DetailName + " = " + DetailValue + "\n" + ValueName + "\n" + Value + " [" + Unit + "]";
			}
			
			
		}

		/// <summary>
		/// The backing delegate is static, so every handler added here receives exports from every
		/// DORMEVIKGeneral instance.
		/// </summary>
		public static event EventHandler<ExportData> ExportReady
		{
    		add	
    		{
        		exportFile += value;
    		}
    		remove	
    		{
        		exportFile -= value;
    		}
		}

		private static EventHandler<ExportData> exportFile; 		

		#endregion		

		public class DORMEVIKException : ApplicationException
		{
			public DORMEVIKException(string message) : base (message)
			{}
		}
		
		public DORMEVIKGeneral() 
		{
			this.closeOnExport = false;
			// This directory is the base for the config file, the library files and the table
			// files.
			this.assemblyPath = this.AssemblyPath();
		}

		public DORMEVIKGeneral(bool closeonexport) 
		{
			this.closeOnExport = closeonexport;
			this.assemblyPath = this.AssemblyPath();
		}

		public List<RodzajNakladu> RodzajeNakladu
		{
			get
			{
				return rdzNakladu;
			}
		}
		
		/// <summary>
		/// Subscribers run before the form is closed; when closeOnExport is true, handle must be
		/// non-null or setting DialogResult throws.
		/// </summary>
		public void Export(ExportData exData, System.Windows.Forms.Form handle)
		{
			if (exportFile != null)
			{
				// The sender is null because the delegate is static and not tied to this instance.
				exportFile(null, exData);
			}

			if (closeOnExport)
			{
				handle.DialogResult = System.Windows.Forms.DialogResult.OK;
				handle.Close();
			}
			
		}
		
		public virtual void LoadTable(string nazwaPliku)
		{
			// Each call replaces tabHandler, so a caller reading the field must do so after every
			// LoadTable, before the next one.
			tabHandler = new TableHandler(nazwaPliku);
		}
		
		
		public virtual void ReadTable(int tableIndex)
		{
			
		}
		
		protected virtual void MarkColumnsToExport(TableHandler th)
		{
			
		}
	
		
		/// <summary>
		/// Builds a fresh list on each call; the first library that fails to load throws
		/// DORMEVIKException and leaves the entries added so far in rdzNakladu.
		/// </summary>
		internal void ReadConfig()
		{
			string path;
			
			ConfigReader.ConfigReader config = new ConfigReader.ConfigReader(Path.Combine(this.assemblyPath, Const.ConfigFileName));
			
			rdzNakladu = new List<RodzajNakladu>();
			
			foreach ( ConfigReader.ConfigReader.RodzajNakladu nkl in config.RodzajeNakladow)
			{
				path = Path.Combine(this.assemblyPath, nkl.DllName);
				// The class name is the file name up to its first dot, for example "Abc.dll" gives
				// "Abc"; a name with no dot makes IndexOf return -1, and Substring then throws.
				string DllClassName = nkl.DllName.Substring(0 , nkl.DllName.IndexOf("."));
				object tableLibraryObj;
				Type tableLibraryType;
				
				if (LoadDll(path, DllClassName, out tableLibraryObj, out tableLibraryType))
				{
					
					List<TableHandler> lstFiles = new List<TableHandler>();
					foreach ( string file in nkl.Files )
					{
						var tablePath = Path.Combine(this.assemblyPath, Const.DIR_TABELE);
						tablePath = Path.Combine(tablePath, file);
						TableHandler tableHandler = LoadDllTable(tablePath, tableLibraryObj, tableLibraryType);

						// Null handlers are skipped, so Pliki indices count only the tables that
						// loaded.
						if (tableHandler != null) {
							lstFiles.Add(tableHandler);
						}
					}
					
					rdzNakladu.Add(new RodzajNakladu(nkl.Name, nkl.NameShow, lstFiles, tableLibraryObj, tableLibraryType));
				}
				else
				{
					throw new DORMEVIKException (path + "\n" + Errors.DLL_LOAD);
				}
				
				
			}
			
			
		}

        /// <summary>
        /// The index is the position of th in rn.Pliki (-1 if it is absent). Exceptions raised
        /// inside the invoked method arrive wrapped in TargetInvocationException, which is why the
        /// inner message is used.
        /// </summary>
        internal void ReadTable(TableHandler th, RodzajNakladu rn)
        {
            int tableIndex = rn.Pliki.IndexOf(th);

            Type libraryType = rn.TypBiblioteki;
            // Looks up the overload taking exactly one Int32.
            MethodInfo readTableMethod = libraryType.GetMethod("ReadTable", new Type[] { typeof(int) });

            try
            {
                readTableMethod.Invoke(rn.Biblioteka, new object[] { tableIndex });
            }
            catch (Exception ex)
            {
                throw new DORMEVIKException(ex.InnerException.Message);
            }
        }
	
		
		/// <summary>
		/// Returns the folder of the executing assembly's manifest module. It returns an empty
		/// string when the assembly is loaded from the GAC or when any step throws; Path.Combine
		/// then yields paths relative to the current directory.
		/// </summary>
		private string AssemblyPath()
		{
			string pathOut = string.Empty;
			
			try
			{
				if (!Assembly.GetExecutingAssembly().GlobalAssemblyCache)
				{
					Assembly dllAss = Assembly.GetExecutingAssembly();
					FileInfo dllFileInfo = new FileInfo(dllAss.ManifestModule.FullyQualifiedName);
					pathOut = dllFileInfo.DirectoryName;
				}
			}
			catch ( Exception )
			{
				pathOut = string.Empty;
			}
			
			return pathOut;
		}
		
		
		private bool LoadDll(string dllFile, string dllClassName, out object obj, out Type typ)
		{
			try
			{
				// Loads the assembly from the file and creates the type whose namespace and class
				// name both equal dllClassName, for example "Abc.Abc".
				System.Runtime.Remoting.ObjectHandle hndl = Activator.CreateInstanceFrom(dllFile , dllClassName +  "." + dllClassName);
				if ( hndl == null )
				{
					obj = null;
					typ = null;
					return false;
				}
				
				obj = hndl.Unwrap();
				typ = obj.GetType();
				
				if ( typ == null )
				{
					obj = null;
					typ = null;
					return false;
				}
				
				return true;
			}
			catch (FileNotFoundException)
			{
				obj = null;
				typ = null;
				return false;
			}
			
			
		}
		
		
		/// <summary>
		/// GetMethod by name alone requires exactly one public method named LoadTable on the
		/// library type; any reflection failure is rethrown with the inner exception's message.
		/// </summary>
		private TableHandler LoadDllTable(string tableFile, object obj, Type typ)
		{
			TableHandler tabHand;			
			
			try
			{
				MethodInfo inf = typ.GetMethod ("LoadTable");
				inf.Invoke(obj , new string[] {tableFile});
				
				FieldInfo fieldInfo = typ.GetField("tabHandler");
				
				tabHand = (TableHandler)fieldInfo.GetValue(obj);
			}
			catch ( Exception ex )
			{
				throw new DORMEVIKException (Errors.DLL_LOAD + "\n" + ex.InnerException.Message);
			}

			return tabHand;
		}

	}
}
