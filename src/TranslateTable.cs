/*
 * Holds one table record as settable properties: a name, identifiers, three file names in each of
 * the T and B groups with an id for each group, and option and settings values. ToString returns
 * Name.
 */
namespace MelleZo
{
    class TranslateTable
    {
        public string Name { get; set; }
        public int ID { get; set; }
        public int ComputerID { get; set; }
        

        public string File1T { get; set; }
        public string File2T { get; set; }
        public string File3T { get; set; }
        public string File1B { get; set; }
        public string File2B { get; set; }
        public string File3B { get; set; }
        public int IDT { get; set; }
        public int IDB { get; set; }

        public int Option { get; set; }
        public int Settings { get; set; }

        public override string ToString()
        {
            return Name;
        } 
    }

   
}
