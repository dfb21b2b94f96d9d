/*
 * Pairs a database type with an app file name and a resource file name; all three are set once by
 * the constructor and cannot be changed afterwards.
 */
using System;

namespace Fashionista.Database
{
    public class DatabaseTemplate
    {
        public DatabaseTemplate(DatabaseType type, string appFilename, string resourceFilename) {
            this.Type = type;
            this.AppFilename = appFilename;
            this.ResourceFilename = resourceFilename;
        }

        public DatabaseType Type { get; private set; }
        public string AppFilename { get; private set; }
        public string ResourceFilename { get; private set; }

        
    }
}
