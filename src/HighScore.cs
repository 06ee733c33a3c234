using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;

namespace Hexement
{
    /// <summary>
    /// Highscore list class
    /// </summary>
    public class HighScores
    {
        public List<Highscore> highscores;
        private bool GameLoadRequested;

        /// <summary>
        /// Creates the highscore list and loads it from file.
        /// </summary>
        public HighScores() {
            // The list has to exist before Load, because a failed deserialize leaves the current
            // list in place.
            highscores = new List<Highscore>();
            Load();
        } 

        /// <summary>
        /// Adds a given highscore to the appropriate place in the highscore list,
        /// then removes the lowest entry and saves the file
        /// </summary>
        /// <param name="score">double, points</param>
        /// <param name="name">String, player name</param>
        public void AddHighScore(double score, String name, String hmode, String htime)
        {
            // The null fallback here differs from the empty-name fallback in Highscore, which is
            // "Pc Gamer".
            if (name == null)
                name = "Windows Gamer";
            highscores.Add(new Highscore(score, name, hmode, htime));
            // Sorting highest first puts the weakest entry last, and Sort drops what lies past
            // the best 7. Adding to a full list of 7 leaves 7; a shorter list keeps every entry.
            Sort();
            // If the new score is the lowest, it is the entry removed.
            if (highscores.Count > 7)
                highscores.Remove(highscores[highscores.Count - 1]);
            Save();
        }
        /// <summary>
        /// Tests a score to see if it places above the lowest score in the high score list
        /// </summary>
        /// <param name="score">Points to test</param>
        /// <returns>bool, true if the given score ranks in the top 7</returns>
        public bool TestHighScore(double score)
        {
            // The score qualifies when it beats any entry. Ties do not count, and an empty list
            // always gives false.
            for (int i = 0; i < highscores.Count; i++)
            {
                if (score > highscores[i].points)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the high score list
        /// </summary>
        public void Save()
        {
            using (StorageContainer container = Game1.storage.Device.OpenContainer("Hexement"))
            {
                //Setup for the saving gamestate
                FileStream scoreFileFS = null;

                //Remove current highscoreslist if it exists
                String filepath = System.IO.Path.Combine(container.Path, "HighScores.xml");
                try
                {
                    // Deleting first means a shorter file leaves no trailing bytes from the old
                    // XML behind. OpenOrCreate below does not truncate.
                    File.Delete(filepath);
                }
                catch (Exception e)
                {
                    //File is not in memory
                }

                //Create new highscorelist file
                scoreFileFS = File.Open(filepath, FileMode.OpenOrCreate, FileAccess.Write);

                //Check if HighScore list exists
                if (scoreFileFS != null)
                {
                    //Create HighscoreList Saver object
                    XmlSerializer scoreSerializer = new XmlSerializer(typeof(List<Highscore>));
                    
                    // XmlSerializer is nice and easy :)
                    scoreSerializer.Serialize(scoreFileFS, highscores);
                }
                //Close the file, its data has been written
                scoreFileFS.Close();
            }
        } 


        /// <summary>
        /// Sorts the high score list
        /// </summary>
        private void Sort()
        {
            // The comparison is reversed (s2 against s1) so the list runs in descending order of
            // points.
            highscores.Sort(delegate(Highscore s1, Highscore s2)
            {
                return s2.points.CompareTo(s1.points);
            });

            //Keep the number of highscores to 7
            if (highscores.Count > 7)
            {
                // Removes from the end down to index 7, leaving the best 7.
                for (int i = highscores.Count - 1; i > 6; i--)
                {
                    highscores.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Loads the highscores from file
        /// </summary>
        public void Load()
        {
                // Loading finishes at once on the same call.
                FinishLoad();
        } 

        /// <summary>
        /// Once the load has finished, we use the result to build the actual Highscore list.
        /// </summary>
        public void FinishLoad()
        {
            GameLoadRequested = false;
            using (StorageContainer container = Game1.storage.Device.OpenContainer("Hexement"))
            {
                //Setup for the loading of the highscore list
                FileStream scoreFileFS = null;

                //Open the highscore list, copying the default one if it does not exist yet
                String filepath = System.IO.Path.Combine(container.Path, "HighScores.xml");
                // On first run, the default list shipped next to the executable is copied into the
                // storage container before it is read.
                if (File.Exists(filepath))
                {
                    scoreFileFS = File.Open(filepath, FileMode.Open, FileAccess.Read);
                }
                else
                {
                    File.Copy("HighScores.xml", filepath);
                    scoreFileFS = File.Open(filepath, FileMode.Open, FileAccess.Read);
                }

                //Check if HighScore list exists
                if (scoreFileFS != null)
                {
                    //Create HighscoreList Saver object
                    XmlSerializer scoreSerializer = new XmlSerializer(typeof(List<Highscore>));
                    // XmlSerializer is nice and easy :)
                    try
                    {
                        // If the XML is malformed, the list stays as it was before, which is empty
                        // when called from the constructor.
                        highscores = (List<Highscore>)scoreSerializer.Deserialize(scoreFileFS);
                    }
                    catch (Exception e)
                    {
                    }
                    //Close the file, now we dont need it, its data is in the List<Highscore>
                    scoreFileFS.Close();
                    // Sorting after load gives descending order, whatever order the file held.
                    Sort();
                }
            }
        }
    }

    /// <summary>
    /// A single high score entry
    /// </summary>
    [Serializable]
    public class Highscore
    {
        public double points;
        public String gamemode;
        public String name;
        public String time;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Highscore()
        {
            points = 0.00;
            gamemode = "Single";
            name = "Pc Gamer";
            time = "0:00:00";
        }

        /// <summary>
        /// Contructs a score stucture
        /// </summary>
        /// <param name="Points">double, the points to be remembered</param>
        /// <param name="Name">String, the player name</param>
        public Highscore(double Points, String Name, String mode, String gtime)
        {
            points = Points;
            gamemode = mode;
            time = gtime;
            // A null Name throws here; AddHighScore replaces null first.
            if (Name.Length > 0)
                name = Name;
            else
                name = "Pc Gamer";
        }
    }
}
