/*
 * Holds four strings (id, sort, name, ismine) that are set together by the constructor and exposed
 * as read/write properties.
 */
using System;

namespace Operation.pojo
{
    class ShowDataModel
    {
        private String id;
        private String sort;
        private String name;
        private String ismine;

        public String ID
        {
            get { return id; }
            set { id = value; }
        }
        public String Sort
        {
            get { return sort; }
            set { sort = value; }
        }
        public String Name
        {
            get { return name; }
            set { name = value; }
        }
        public String IsMine
        {
            get { return ismine; }
            set { ismine = value; }
        }
        /// <summary>
        /// Assigns through the properties with no checks, so null or empty values are stored as
        /// given.
        /// </summary>
        public ShowDataModel(String id, String sort, String name, String ismine)
        {
            ID = id;
            Sort = sort;
            Name = name;
            IsMine = ismine;
        }
    }
}
