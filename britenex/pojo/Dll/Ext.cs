/*
 * Holds the id, name and version of one helper component; DllInfo keeps a list of these in
 * extlist.
 */
using System;

namespace britenex.pojo.Dll
{
    public class Ext
    {
        /// <summary>
        /// This is the only constructor, so all three values must be supplied at creation, and the
        /// setters still allow them to be changed later.
        /// </summary>
        public Ext(string _id,string _name,string _version)
        {
            this.Id = _id;
            this.Name = _name;
            this.Version = _version;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
    }
}
