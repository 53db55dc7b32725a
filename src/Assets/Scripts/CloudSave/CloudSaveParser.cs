/*
 * Turns the global save data into the string a cloud snapshot holds and back: the wallet, the bomb
 * count and the character records, separated by '|', each character's fields by ',' and the
 * characters by ';'. Parsing a string that is not such a save throws a FormatException. Snapshot
 * titles end in the save counter ("agi_save_3"), which ParseSaveCount reads.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Assets.Scripts.CloudSave
{
    public static class CloudSaveParser
    {
        private const char FieldSeparator = '|';
        private const char CharacterSeparator = ';';
        private const char ValueSeparator = ',';
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static string EncodeGlobalSaveData(GlobalSaveData data)
        {
            string characters = string.Join(CharacterSeparator.ToString(), data.CharacterInfo.Select(EncodeCharacter).ToArray());
            return data.Wallet.ToString("R", Invariant) + FieldSeparator + data.BombCount.ToString(Invariant) + FieldSeparator + characters;
        }

        public static GlobalSaveData ParseGlobalSaveData(string data)
        {
            string[] fields = data.Split(FieldSeparator);
            if (fields.Length != 3)
            {
                throw new FormatException("Not a cloud save: " + data);
            }

            return new GlobalSaveData()
            {
                Wallet = double.Parse(fields[0], Invariant),
                BombCount = int.Parse(fields[1], Invariant),
                CharacterInfo = fields[2].Length == 0
                    ? new CharacterSaveData[0]
                    : fields[2].Split(CharacterSeparator).Select(ParseCharacter).ToArray()
            };
        }

        public static int ParseSaveCount(string title)
        {
            return int.Parse(title.Substring(title.LastIndexOf('_') + 1), Invariant);
        }

        private static string EncodeCharacter(CharacterSaveData character)
        {
            return string.Join(ValueSeparator.ToString(), new string[]
            {
                character.Name,
                character.UnlockState.ToString(),
                character.AttackPower.ToString(Invariant),
                character.BombLevel.ToString(Invariant),
                character.AttackSpeed.ToString(Invariant)
            });
        }

        private static CharacterSaveData ParseCharacter(string record)
        {
            string[] values = record.Split(ValueSeparator);
            if (values.Length != 5)
            {
                throw new FormatException("Not a character save: " + record);
            }

            return new CharacterSaveData()
            {
                Name = values[0],
                UnlockState = bool.Parse(values[1]),
                AttackPower = int.Parse(values[2], Invariant),
                BombLevel = int.Parse(values[3], Invariant),
                AttackSpeed = int.Parse(values[4], Invariant)
            };
        }
    }
}
