// Stand-in for the host's alias (connection) service Plugin.Alias.Alias, which cannot be had here.
// Its aliases come from a settings file of "name=connection string" lines; the first is selected.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

namespace Plugin.Alias
{
    public class Alias
    {
        private readonly Dictionary<string, SqlConnectionStringBuilder> aliases = new Dictionary<string, SqlConnectionStringBuilder>();

        public Alias()
        {
            SettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Alias.config");
            Server = Database = Username = Password = Selected = string.Empty;
        }

        public string SettingsFile { get; set; }
        public string Server { get; private set; }
        public string Database { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string Selected { get; private set; }

        public IEnumerable<string> Names
        {
            get { return aliases.Keys; }
        }

        /// <summary>Empty when the selected alias names no server.</summary>
        public string ADOConnectionString
        {
            get
            {
                if (Server.Length == 0)
                {
                    return string.Empty;
                }

                return new SqlConnectionStringBuilder { DataSource = Server, InitialCatalog = Database, UserID = Username, Password = Password }.ConnectionString;
            }
        }

        public void Initialize()
        {
            aliases.Clear();
            if (File.Exists(SettingsFile))
            {
                foreach (string line in File.ReadAllLines(SettingsFile))
                {
                    int split = line.IndexOf('=');
                    if (split > 0 && !line.StartsWith("#"))
                    {
                        aliases[line.Substring(0, split).Trim()] = new SqlConnectionStringBuilder(line.Substring(split + 1));
                    }
                }
            }

            foreach (string name in aliases.Keys)
            {
                Select(name);
                break;
            }
        }

        public void Select(string name)
        {
            SqlConnectionStringBuilder alias = aliases[name];
            Server = alias.DataSource;
            Database = alias.InitialCatalog;
            Username = alias.UserID;
            Password = alias.Password;
            Selected = name;
        }
    }
}
