// Stand-in for the device's contact store (Microsoft.WindowsMobile.PocketOutlook), with just the
// members SermonTracker calls. The contacts live in Contacts.txt beside the program, one a line:
// FileAs, a tab, then the comma-separated categories. A session reads the file each time its
// Contacts are asked for, so it sees what another session saved, and Contact.Update writes it back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        public ContactFolder Contacts
        {
            get { return new ContactFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Contacts.txt")); }
        }

        public void Dispose()
        {
        }
    }

    public class ContactFolder
    {
        private readonly string _file;
        private readonly ContactCollection _items = new ContactCollection();

        internal ContactFolder(string file)
        {
            _file = file;
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    if (line.Length == 0)
                        continue;
                    string[] fields = line.Split('\t');
                    _items.Add(new Contact(this, fields[0], fields.Length > 1 ? fields[1] : string.Empty));
                }
            }
        }

        public ContactCollection Items
        {
            get { return _items; }
        }

        internal void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (Contact contact in _items)
                text.Append(contact.FileAs).Append('\t').Append(contact.Categories).Append('\n');
            File.WriteAllText(_file, text.ToString());
        }
    }

    public class ContactCollection : IEnumerable
    {
        private readonly List<Contact> _contacts = new List<Contact>();

        public int Count
        {
            get { return _contacts.Count; }
        }

        public Contact this[int index]
        {
            get { return _contacts[index]; }
        }

        /// <summary>
        /// The index of the first contact whose property equals key, or -1 when none does.
        /// </summary>
        public int Find(PropertyDescriptor property, object key)
        {
            return _contacts.FindIndex(contact => Equals(property.GetValue(contact), key));
        }

        public IEnumerator GetEnumerator()
        {
            return _contacts.GetEnumerator();
        }

        internal void Add(Contact contact)
        {
            _contacts.Add(contact);
        }
    }

    public class Contact
    {
        private readonly ContactFolder _folder;

        internal Contact(ContactFolder folder, string fileAs, string categories)
        {
            _folder = folder;
            FileAs = fileAs;
            Categories = categories;
        }

        public string FileAs { get; set; }

        public string Categories { get; set; }

        public void Update()
        {
            _folder.Save();
        }

        public override string ToString()
        {
            return FileAs;
        }
    }
}
