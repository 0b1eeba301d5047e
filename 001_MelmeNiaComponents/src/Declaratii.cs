/*
 * Declares two plain data structs: an entry record of text fields and short flags, which holds a
 * pair of untyped ArrayLists.
 */
using System.Collections;

#region structuri
struct EntryRecord
{
    public ArrayListPair links;
    public string name;
    public string path;
    public string description;
    public string author;
    public string version;
    public short flags;
    public string notes;
}

struct ArrayListPair
{
    public ArrayList first;
    public ArrayList second;

}; 
#endregion
