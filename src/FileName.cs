/*
 * Pairs a display name with an optional byte form of its translated name; ToString returns the
 * plain name, which stays null until set.
 */
namespace MelleZo
{
    class FileName
    {
        string name;
        byte[] translatedName;
         
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public byte[] Translated
        {
            get { return translatedName; }
            set { translatedName = value; }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
