// Stand-in for Cinema Director's CutsceneItemAttribute (CinemaDirector): names a timeline item for the editor menus.
using System;

namespace CinemaDirector
{
    // The genres are an array of CinemaDirector.CutsceneItemGenre, which lives in the game's
    // assembly (src/CinemaDirector), so it is taken here as an object holding that array.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CutsceneItemAttribute : Attribute
    {
        public CutsceneItemAttribute(string category, string label, object genres)
        {
            Category = category;
            Label = label;
            Genres = genres as Array ?? new object[0];
        }

        public string Category { get; private set; }
        public string Label { get; private set; }
        public Array Genres { get; private set; }
    }
}
