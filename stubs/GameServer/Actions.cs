// Stand-in for the game's server: reads the action log the game uploads with PostGameData ([UInt16 id][record], records as the game's ActionV0 classes write them).
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>One uploaded record: its type id and the values after its time.</summary>
    public class LoggedAction
    {
        public ushort Id;
        public List<object> Values = new List<object>();
    }

    public static class ActionLog
    {
        public const ushort Share = 97;

        // What each record holds after its double Time: b byte, h UInt16, i Int32, f float, s string, r samples
        // (Int16 count, then count positions and count velocities of three floats). Ids the game never wrote are absent.
        static readonly Dictionary<ushort, string> Layouts = new Dictionary<ushort, string>
        {
            [0] = "", [1] = "bb", [2] = "", [3] = "fff", [4] = "fff", [5] = "", [6] = "h", [7] = "f", [8] = "h", [9] = "h",
            [10] = "h", [11] = "", [12] = "", [13] = "", [14] = "", [15] = "", [16] = "", [17] = "", [18] = "", [19] = "",
            [20] = "", [21] = "r", [23] = "", [24] = "", [25] = "", [26] = "", [27] = "", [28] = "", [29] = "", [30] = "",
            [31] = "r", [32] = "", [33] = "sb", [34] = "", [35] = "", [36] = "", [37] = "", [38] = "", [39] = "", [40] = "",
            [41] = "", [42] = "fffi", [43] = "fffi", [44] = "", [45] = "", [46] = "", [47] = "", [48] = "f", [49] = "", [50] = "",
            [51] = "ss", [52] = "", [53] = "r", [54] = "f", [55] = "fff", [70] = "s", [71] = "iiif", [72] = "bbsb", [87] = "",
            [88] = "r", [90] = "", [91] = "r", [97] = "s", [98] = "", [99] = "",
        };

        /// <summary>The records of an uploaded log, up to the first one it cannot read (unknown id or cut short).</summary>
        public static List<LoggedAction> Read(byte[] log)
        {
            var list = new List<LoggedAction>();
            if (log == null) return list;
            var reader = new BinaryReader(new MemoryStream(log));
            try
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    var a = new LoggedAction { Id = reader.ReadUInt16() };
                    if (!Layouts.TryGetValue(a.Id, out var layout)) break;
                    reader.ReadDouble(); // the time (OLE date or game seconds)
                    foreach (char c in layout)
                    {
                        switch (c)
                        {
                            case 'b': a.Values.Add(reader.ReadByte()); break;
                            case 'h': a.Values.Add(reader.ReadUInt16()); break;
                            case 'i': a.Values.Add(reader.ReadInt32()); break;
                            case 'f': a.Values.Add(reader.ReadSingle()); break;
                            case 's': a.Values.Add(reader.ReadString()); break;
                            case 'r':
                                short n = reader.ReadInt16();
                                a.Values.Add(n);
                                if (reader.ReadBytes(System.Math.Max(0, n * 2 * 3 * 4)).Length < n * 2 * 3 * 4) return list;
                                break;
                        }
                    }
                    list.Add(a);
                }
            }
            catch (EndOfStreamException) { }
            return list;
        }
    }
}
