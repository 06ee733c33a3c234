/*
 * Holds per-level tuning values as a list of LevelDefinition records. GameSettingsReader fills
 * that list from compiled content by reading a count, then each level's fields in a fixed order.
 * Two small EventArgs classes carry a storage-device selector response and a flag for whether to
 * prompt for a device.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;


namespace Hexement
{
    public class GameSettings
    {

        /// <summary>
        /// The setter replaces the whole list. The reader adds through the getter, so it relies on
        /// the default empty list.
        /// </summary>
        public List<LevelDefinition> LevelSettings
        {
            get { return _levelSettings; }
            set { _levelSettings = value; }
        }

        private List<LevelDefinition> _levelSettings = new List<LevelDefinition>();
        public GameSettings() { }

        public class LevelDefinition
        { 
             public int level_num;

            public int level_field_size;
            public int level_score;

            /// <summary>
            /// This field is declared here but read after level_volcano_spread, so the declaration
            /// order does not match the content layout.
            /// </summary>
            public float level_drop_speed; 
            public int level_land_probability;
            public int level_water_probability;
            public int level_volcano_probability;



            public int level_volcano_timer;
            public int level_volcano_spread;
            public int level_volcano_probabilities;
            public int level_volcano_fireballs;

            public String level_music;

            public int level_eq_number;
            public int level_eq_size;
            public float level_eq_height;

            public float level_wo_max;

            }



        }

        #region Game Settings Reader
        public class GameSettingsReader : ContentTypeReader<GameSettings>
        {

            /// <summary>
            /// existingInstance is ignored and a new object is always returned. The content must
            /// hold an Int32 count followed by that many records, each in exactly the order below.
            /// A count of 0 or less yields an empty list, and any reordering shifts every later
            /// field.
            /// </summary>
            protected override GameSettings Read(ContentReader input, GameSettings existingInstance)
            {
                GameSettings readData = new GameSettings();
                int howmany = input.ReadInt32();
                for (int i = 0; i < howmany; i++)
                {
                    GameSettings.LevelDefinition Level = new GameSettings.LevelDefinition();
                    Level.level_num = input.ReadInt32();
                    Level.level_field_size = input.ReadInt32();
                    Level.level_score = input.ReadInt32();
                    Level.level_land_probability = input.ReadInt32();
                    Level.level_water_probability = input.ReadInt32();
                    Level.level_volcano_probability = input.ReadInt32();
                    Level.level_volcano_timer = input.ReadInt32();
                    Level.level_volcano_spread = input.ReadInt32();
                    Level.level_drop_speed = input.ReadSingle();
                    Level.level_volcano_probabilities = input.ReadInt32();
                    Level.level_volcano_fireballs = input.ReadInt32();
                    // This is the only variable-length field. ReadString consumes its length
                    // prefix before the ints that follow.
                    Level.level_music = input.ReadString();

                    Level.level_eq_number = input.ReadInt32();
                    Level.level_eq_size = input.ReadInt32();
                    Level.level_eq_height = input.ReadSingle();

                    // This ends the record, and the next loop pass starts reading the following
                    // level at level_num.
                    Level.level_wo_max = input.ReadSingle();
                    readData.LevelSettings.Add(Level);
                }

                return readData;
            }
        }

        #endregion Settings Serializer


    public class StorageDeviceEventArgs : EventArgs
    {
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }
    }

    public class StorageDevicePromptEventArgs : EventArgs
    {
        public bool PromptForDevice { get; set; }
    }
}
