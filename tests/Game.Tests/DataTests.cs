/*
 * Checks, once a start has reached the main menu, that each game table held by the data and audio
 * managers matches its XML file under Resources. Tables pairs each row type with its file name,
 * and Rows picks the dictionary the game filled for that type. The single test compares row
 * counts, then each cell of every row with the field of the same name on the loaded object. Only
 * string, int, float and bool fields have their values compared; fields of any other type are only
 * checked to exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using M_Defines;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's tables as DataManager and AudioManager hold them once the game has started.</summary>
    public class DataTests : GameTest
    {
        /// <summary>
        /// Each row type is paired with the name used both as the game's table constant and as the
        /// XML file's base name; a new type needs a matching file, and a branch in Rows if its rows
        /// are not reached through GetContentsData.
        /// </summary>
        static readonly Dictionary<Type, string> Tables = new Dictionary<Type, string>
        {
            { typeof(CharacterTable), Common.TABLE_CHARACTER },
            { typeof(CharacterPostion), Common.TABLE_CHARACTER_POS },
            { typeof(DailyGiftTable), Common.TABLE_DAILYGIFT },
            { typeof(ItemTable), Common.TABLE_ITEM },
            { typeof(ItemSetTable), Common.TABLE_ITEMSET },
            { typeof(OtherItemTable), Common.TABLE_ITEMOTHER },
            { typeof(InappTable), Common.TABLE_INAPP },
            { typeof(TodolistTable), Common.TABLE_TODOLIST },
            { typeof(DailycheckTable), Common.TABLE_DAILYCHECK },
            { typeof(AlramTable), Common.TABLE_ALRAM },
            { typeof(PushTable), Common.TABLE_PUSH },
            { typeof(LovemeterTable), Common.TABLE_LOVEMETER },
            { typeof(EmoticonTable), Common.TABLE_EMOTICON },
            { typeof(CouponTable), Common.TABLE_COUPON },
            { typeof(MainStoryTable), Common.TABLE_MAINSTORY },
            { typeof(TalkTable), Common.TABLE_TALK },
            { typeof(TalkMemberTable), Common.TABLE_TALKMEMBER },
            { typeof(SNSTable), Common.TABLE_SNS },
            { typeof(SNSRecommandTable), Common.TABLE_SNSRECOMMAND },
            { typeof(DiaryTable), Common.TABLE_DIARY },
            { typeof(CoverTable), Common.TABLE_COVER },
            { typeof(CallListTable), Common.TABLE_CALLLIST },
            { typeof(MissedCallTable), Common.TABLE_MISSEDCALLLIST },
            { typeof(TelAddressTable), Common.TABLE_TELADDRESS },
            { typeof(GalleryTable), Common.TABLE_GALLERY },
            { typeof(SoundTable), Common.TABLE_SOUND },
        };

        /// <summary>
        /// Character rows, character positions and sounds sit in their own dictionaries; every
        /// other type is looked up by its type name through GetContentsData, and a null there fails
        /// the not-null check with the table name as the message.
        /// </summary>
        static IDictionary Rows(Type table)
        {
            if (table == typeof(CharacterTable))
                return DataManager.Instance.dicChar;
            if (table == typeof(CharacterPostion))
                return DataManager.Instance.dicCharPos;
            if (table == typeof(SoundTable))
                return MonoSingleton<AudioManager>.Instance.dicSoundTable;
            return DataManager.Instance.GetContentsData(table.ToString());
        }

        [Fact]
        public void EveryTableTheGameLoadsHoldsTheRowsAndValuesOfItsFile()
        {
            // The dictionaries are inspected only after the start-up chain has reached the main
            // menu.
            StartToMain();
            foreach (KeyValuePair<Type, string> table in Tables)
            {
                IDictionary rows = Rows(table.Key);
                Assert.True(rows != null, table.Value);
                List<XElement> file = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", table.Value + ".xml")).Root.Elements().ToList();
                // An empty file would match an empty dictionary on count alone, so each file must
                // hold at least one row.
                Assert.True(file.Count > 0, table.Value);
                Assert.Equal(file.Count, rows.Count);
                foreach (XElement row in file)
                {
                    // Rows are keyed by the text of each row's key element; a key absent from the
                    // dictionary gives null through the non-generic indexer, and GetValue on a
                    // null instance then throws.
                    object loaded = rows[row.Element("key").Value];
                    foreach (XElement cell in row.Elements())
                    {
                        // Each element name in a row must be a field of the row type, public or
                        // not.
                        FieldInfo field = table.Key.GetField(cell.Name.LocalName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                        Assert.True(field != null, table.Value + " has no field " + cell.Name);
                        object value = field.GetValue(loaded);
                        // Values are printed with the invariant culture and compared ignoring
                        // case, so a float 1.5 prints "1.5" on any machine and a bool true prints
                        // "True", which still matches "true" in the file.
                        if (value is string || value is int || value is float || value is bool)
                            Assert.Equal(cell.Value, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), StringComparer.OrdinalIgnoreCase);
                    }
                }
            }
        }
    }
}
