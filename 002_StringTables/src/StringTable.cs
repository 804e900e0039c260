/*
 * Serves a fixed set of 533 strings from one shared byte buffer and decodes each string only when
 * it is first asked for. The static constructor runs before any member of the class is used. It
 * sizes the cache and fills EncodedBytes by undoing a position-based XOR over an embedded literal.
 * Each numbered LoadString method passes its own cache slot, byte offset and byte length to
 * DecodeString, which turns that slice into UTF-8 text and stores it. Every later call for the
 * same slot returns the stored string, so each slice is normally decoded once for the life of the
 * application domain.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace StringTables
{
    /// <summary>
    /// LayoutKind.Auto and CharSet.Auto only govern instance field layout and marshalling, and this
    /// class declares no instance fields and is never instantiated here, so the attribute does not
    /// change how the static members behave.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class StringTable
    {
        /// <summary>
        /// Once the static constructor finishes, this holds plain UTF-8 bytes for all entries laid
        /// end to end. Offsets passed by the LoadString methods index into it directly, so
        /// reordering, inserting or removing bytes shifts every later entry. The field is internal
        /// and not readonly, so any code in the same assembly can replace or modify it, and later
        /// decodes will read whatever it then contains.
        /// </summary>
        internal static byte[] EncodedBytes;
        /// <summary>
        /// Holds one slot per entry, indexed by the number in the LoadString method name. A null
        /// slot means the entry has not been decoded yet. A non-null slot, including an empty
        /// string, is returned as is. The array has 533 slots, so valid indexes run from 0 to 532,
        /// and an index of 533 or more throws IndexOutOfRangeException before any decoding happens.
        /// </summary>
        internal static string[] CachedStrings;

        /// <summary>
        /// Decodes one entry and records it in the cache. The index chooses the cache slot, and
        /// offset and length are measured in bytes, not characters. Callers must pass a slice that
        /// lies fully inside EncodedBytes. If offset plus length goes past the end, or either value
        /// is negative, Encoding.GetString throws ArgumentOutOfRangeException and nothing is
        /// cached, so the next call tries again and fails the same way.
        /// </summary>
        private static string DecodeString(int index, int offset, int length)
        {
            // A UTF-8 character can take one to four bytes, so the returned string can have fewer
            // characters than length: a 6-byte slice holding three two-byte characters gives a
            // 3-character string. Encoding.UTF8 replaces invalid sequences with U+FFFD instead of
            // throwing, so a slice that starts or ends inside a multi-byte character still yields
            // a string, but with replacement characters at the cut. Entry boundaries therefore
            // have to fall between whole characters.
            string value = Encoding.UTF8.GetString(EncodedBytes, offset, length);
            // The cache write happens only after decoding succeeds. Two threads that both find the
            // slot null can each decode and each write a string. Because the bytes do not change
            // between their reads, both strings hold the same characters, and the second write
            // simply replaces the first. No lock is taken, so callers must not rely on getting the
            // same string instance back on every call.
            CachedStrings[index] = value;
            // The freshly decoded value is returned directly instead of being read back from the
            // cache, so the first caller receives its own result even if another thread writes the
            // slot in between.
            return value;
        }

        /// <summary>
        /// Every LoadString method follows this same pattern: read the slot, and only when it is
        /// null fall through the ?? to DecodeString with the same index. Entry 0 starts at byte 0
        /// and spans 25 bytes, covering positions 0 to 24, so the next entry starts at 25. The
        /// index passed to DecodeString must match the slot read on the left of ??, or the value
        /// would be cached under a different slot and decoded again on every call.
        /// </summary>
        public static string LoadString0() { return CachedStrings[0] ?? DecodeString(0, 0, 25); }
        /// <summary>
        /// Entry 1 starts where entry 0 ends: 0 + 25 = 25. It spans 39 bytes, so it covers
        /// positions 25 to 63 and the next free offset is 25 + 39 = 64.
        /// </summary>
        public static string LoadString1() { return CachedStrings[1] ?? DecodeString(1, 25, 39); }
        /// <summary>
        /// Two-byte entry at 64, so entry 3 starts at 64 + 2 = 66. Depending on the characters
        /// stored, two bytes can decode to either one or two characters.
        /// </summary>
        public static string LoadString2() { return CachedStrings[2] ?? DecodeString(2, 64, 2); }
        /// <summary>
        /// Offset 66 = 64 + 2. This 6-byte entry ends before 72, where entry 4 begins.
        /// </summary>
        public static string LoadString3() { return CachedStrings[3] ?? DecodeString(3, 66, 6); }
        public static string LoadString4() { return CachedStrings[4] ?? DecodeString(4, 72, 8); }
        /// <summary>
        /// Covers positions 80 to 92: 80 + 13 = 93, the offset used by entry 6.
        /// </summary>
        public static string LoadString5() { return CachedStrings[5] ?? DecodeString(5, 80, 13); }
        public static string LoadString6() { return CachedStrings[6] ?? DecodeString(6, 93, 11); }
        public static string LoadString7() { return CachedStrings[7] ?? DecodeString(7, 104, 12); }
        public static string LoadString8() { return CachedStrings[8] ?? DecodeString(8, 116, 18); }
        public static string LoadString9() { return CachedStrings[9] ?? DecodeString(9, 134, 9); }
        /// <summary>
        /// Entry 10 reads 5 bytes at 143, so entry 11 starts at 148. The offsets grow steadily
        /// because the entries are stored in index order with no padding between them.
        /// </summary>
        public static string LoadString10() { return CachedStrings[10] ?? DecodeString(10, 143, 5); }
        public static string LoadString11() { return CachedStrings[11] ?? DecodeString(11, 148, 8); }
        public static string LoadString12() { return CachedStrings[12] ?? DecodeString(12, 156, 13); }
        public static string LoadString13() { return CachedStrings[13] ?? DecodeString(13, 169, 16); }
        public static string LoadString14() { return CachedStrings[14] ?? DecodeString(14, 185, 11); }
        public static string LoadString15() { return CachedStrings[15] ?? DecodeString(15, 196, 7); }
        public static string LoadString16() { return CachedStrings[16] ?? DecodeString(16, 203, 6); }
        public static string LoadString17() { return CachedStrings[17] ?? DecodeString(17, 209, 8); }
        public static string LoadString18() { return CachedStrings[18] ?? DecodeString(18, 217, 7); }
        public static string LoadString19() { return CachedStrings[19] ?? DecodeString(19, 224, 7); }
        /// <summary>
        /// Positions 231 to 245, then 231 + 15 = 246 for entry 21. Decoding only reads
        /// EncodedBytes, so fetching entries in any order gives the same strings.
        /// </summary>
        public static string LoadString20() { return CachedStrings[20] ?? DecodeString(20, 231, 15); }
        public static string LoadString21() { return CachedStrings[21] ?? DecodeString(21, 246, 17); }
        public static string LoadString22() { return CachedStrings[22] ?? DecodeString(22, 263, 16); }
        public static string LoadString23() { return CachedStrings[23] ?? DecodeString(23, 279, 17); }
        public static string LoadString24() { return CachedStrings[24] ?? DecodeString(24, 296, 17); }
        /// <summary>
        /// Starts at 313 = 296 + 17, the end of entry 24, and runs for 7 bytes to 319.
        /// </summary>
        public static string LoadString25() { return CachedStrings[25] ?? DecodeString(25, 313, 7); }
        public static string LoadString26() { return CachedStrings[26] ?? DecodeString(26, 320, 7); }
        public static string LoadString27() { return CachedStrings[27] ?? DecodeString(27, 327, 14); }
        public static string LoadString28() { return CachedStrings[28] ?? DecodeString(28, 341, 19); }
        public static string LoadString29() { return CachedStrings[29] ?? DecodeString(29, 360, 26); }
        /// <summary>
        /// Entry 30 spans 23 bytes from 386. Since 386 + 23 = 409, entry 31 starts at 409.
        /// </summary>
        public static string LoadString30() { return CachedStrings[30] ?? DecodeString(30, 386, 23); }
        public static string LoadString31() { return CachedStrings[31] ?? DecodeString(31, 409, 16); }
        public static string LoadString32() { return CachedStrings[32] ?? DecodeString(32, 425, 21); }
        public static string LoadString33() { return CachedStrings[33] ?? DecodeString(33, 446, 18); }
        public static string LoadString34() { return CachedStrings[34] ?? DecodeString(34, 464, 13); }
        public static string LoadString35() { return CachedStrings[35] ?? DecodeString(35, 477, 13); }
        public static string LoadString36() { return CachedStrings[36] ?? DecodeString(36, 490, 21); }
        public static string LoadString37() { return CachedStrings[37] ?? DecodeString(37, 511, 20); }
        public static string LoadString38() { return CachedStrings[38] ?? DecodeString(38, 531, 22); }
        public static string LoadString39() { return CachedStrings[39] ?? DecodeString(39, 553, 21); }
        /// <summary>
        /// Nine bytes at 574, so it ends just before 583. Entries 41 and 42 both use that offset,
        /// as shown next.
        /// </summary>
        public static string LoadString40() { return CachedStrings[40] ?? DecodeString(40, 574, 9); }
        /// <summary>
        /// Zero-length entry: offset 583 with length 0. GetString with a count of 0 returns an
        /// empty string, not null, so the slot is filled with string.Empty on the first call and
        /// the ?? skips DecodeString on later calls. An offset equal to the buffer length would
        /// also be valid here, because a zero count reads nothing.
        /// </summary>
        public static string LoadString41() { return CachedStrings[41] ?? DecodeString(41, 583, 0); }
        /// <summary>
        /// Shares offset 583 with entry 41 because entry 41 takes no bytes: 583 + 0 = 583. This
        /// one-byte entry covers position 583 only, and entry 43 starts at 584. A single byte is
        /// valid UTF-8 only if it is below 128, and otherwise decodes to U+FFFD.
        /// </summary>
        public static string LoadString42() { return CachedStrings[42] ?? DecodeString(42, 583, 1); }
        /// <summary>
        /// Starts at 584 = 583 + 1 and spans 17 bytes, ending at position 600.
        /// </summary>
        public static string LoadString43() { return CachedStrings[43] ?? DecodeString(43, 584, 17); }
        /// <summary>
        /// Three bytes at 601 cover positions 601 to 603, and entry 45 begins at 604.
        /// </summary>
        public static string LoadString44() { return CachedStrings[44] ?? DecodeString(44, 601, 3); }
        public static string LoadString45() { return CachedStrings[45] ?? DecodeString(45, 604, 11); }
        public static string LoadString46() { return CachedStrings[46] ?? DecodeString(46, 615, 7); }
        public static string LoadString47() { return CachedStrings[47] ?? DecodeString(47, 622, 19); }
        public static string LoadString48() { return CachedStrings[48] ?? DecodeString(48, 641, 18); }
        public static string LoadString49() { return CachedStrings[49] ?? DecodeString(49, 659, 24); }
        /// <summary>
        /// Entry 50 reads 26 bytes starting at 683, ending at 708, so entry 51 starts at 709.
        /// </summary>
        public static string LoadString50() { return CachedStrings[50] ?? DecodeString(50, 683, 26); }
        public static string LoadString51() { return CachedStrings[51] ?? DecodeString(51, 709, 18); }
        /// <summary>
        /// At 33 bytes, this is among the longer entries in the first part of the table. It
        /// occupies positions 727 to 759, and 727 + 33 = 760 is the offset given to entry 53.
        /// </summary>
        public static string LoadString52() { return CachedStrings[52] ?? DecodeString(52, 727, 33); }
        public static string LoadString53() { return CachedStrings[53] ?? DecodeString(53, 760, 26); }
        public static string LoadString54() { return CachedStrings[54] ?? DecodeString(54, 786, 21); }
        public static string LoadString55() { return CachedStrings[55] ?? DecodeString(55, 807, 28); }
        public static string LoadString56() { return CachedStrings[56] ?? DecodeString(56, 835, 22); }
        public static string LoadString57() { return CachedStrings[57] ?? DecodeString(57, 857, 22); }
        public static string LoadString58() { return CachedStrings[58] ?? DecodeString(58, 879, 19); }
        public static string LoadString59() { return CachedStrings[59] ?? DecodeString(59, 898, 26); }
        /// <summary>
        /// Positions 924 to 943. Decoding happens per entry, so an unread entry costs no string
        /// allocation, only its share of the shared byte array.
        /// </summary>
        public static string LoadString60() { return CachedStrings[60] ?? DecodeString(60, 924, 20); }
        public static string LoadString61() { return CachedStrings[61] ?? DecodeString(61, 944, 20); }
        public static string LoadString62() { return CachedStrings[62] ?? DecodeString(62, 964, 14); }
        public static string LoadString63() { return CachedStrings[63] ?? DecodeString(63, 978, 18); }
        /// <summary>
        /// Spans positions 996 to 1016, and 996 + 21 = 1017 feeds entry 65.
        /// </summary>
        public static string LoadString64() { return CachedStrings[64] ?? DecodeString(64, 996, 21); }
        /// <summary>
        /// Covers positions 1017 to 1037, which crosses 1024. The constructor's mask repeats every
        /// 256 positions, so this entry's bytes were restored with masks from the end of one
        /// 256-byte cycle and the start of the next. DecodeString does not see this and just reads
        /// the restored bytes.
        /// </summary>
        public static string LoadString65() { return CachedStrings[65] ?? DecodeString(65, 1017, 21); }
        public static string LoadString66() { return CachedStrings[66] ?? DecodeString(66, 1038, 21); }
        public static string LoadString67() { return CachedStrings[67] ?? DecodeString(67, 1059, 21); }
        public static string LoadString68() { return CachedStrings[68] ?? DecodeString(68, 1080, 19); }
        /// <summary>
        /// A 31-byte entry at 1099. Since 1099 + 31 = 1130, entry 70 starts at 1130.
        /// </summary>
        public static string LoadString69() { return CachedStrings[69] ?? DecodeString(69, 1099, 31); }
        public static string LoadString70() { return CachedStrings[70] ?? DecodeString(70, 1130, 6); }
        public static string LoadString71() { return CachedStrings[71] ?? DecodeString(71, 1136, 11); }
        public static string LoadString72() { return CachedStrings[72] ?? DecodeString(72, 1147, 11); }
        public static string LoadString73() { return CachedStrings[73] ?? DecodeString(73, 1158, 10); }
        public static string LoadString74() { return CachedStrings[74] ?? DecodeString(74, 1168, 8); }
        public static string LoadString75() { return CachedStrings[75] ?? DecodeString(75, 1176, 16); }
        public static string LoadString76() { return CachedStrings[76] ?? DecodeString(76, 1192, 10); }
        public static string LoadString77() { return CachedStrings[77] ?? DecodeString(77, 1202, 18); }
        public static string LoadString78() { return CachedStrings[78] ?? DecodeString(78, 1220, 12); }
        /// <summary>
        /// Reads 21 bytes from 1232, ending at 1252, one position before entry 80 at 1253.
        /// </summary>
        public static string LoadString79() { return CachedStrings[79] ?? DecodeString(79, 1232, 21); }
        /// <summary>
        /// Starts at 1253 = 1232 + 21 and is 8 bytes long, so it ends at 1260.
        /// </summary>
        public static string LoadString80() { return CachedStrings[80] ?? DecodeString(80, 1253, 8); }
        public static string LoadString81() { return CachedStrings[81] ?? DecodeString(81, 1261, 10); }
        public static string LoadString82() { return CachedStrings[82] ?? DecodeString(82, 1271, 10); }
        public static string LoadString83() { return CachedStrings[83] ?? DecodeString(83, 1281, 10); }
        public static string LoadString84() { return CachedStrings[84] ?? DecodeString(84, 1291, 11); }
        public static string LoadString85() { return CachedStrings[85] ?? DecodeString(85, 1302, 19); }
        public static string LoadString86() { return CachedStrings[86] ?? DecodeString(86, 1321, 17); }
        public static string LoadString87() { return CachedStrings[87] ?? DecodeString(87, 1338, 17); }
        public static string LoadString88() { return CachedStrings[88] ?? DecodeString(88, 1355, 15); }
        public static string LoadString89() { return CachedStrings[89] ?? DecodeString(89, 1370, 13); }
        /// <summary>
        /// Spans 31 bytes at 1383, covering positions 1383 to 1413, and entry 91 begins at 1414.
        /// </summary>
        public static string LoadString90() { return CachedStrings[90] ?? DecodeString(90, 1383, 31); }
        public static string LoadString91() { return CachedStrings[91] ?? DecodeString(91, 1414, 8); }
        public static string LoadString92() { return CachedStrings[92] ?? DecodeString(92, 1422, 15); }
        public static string LoadString93() { return CachedStrings[93] ?? DecodeString(93, 1437, 14); }
        public static string LoadString94() { return CachedStrings[94] ?? DecodeString(94, 1451, 15); }
        public static string LoadString95() { return CachedStrings[95] ?? DecodeString(95, 1466, 14); }
        public static string LoadString96() { return CachedStrings[96] ?? DecodeString(96, 1480, 14); }
        public static string LoadString97() { return CachedStrings[97] ?? DecodeString(97, 1494, 21); }
        public static string LoadString98() { return CachedStrings[98] ?? DecodeString(98, 1515, 18); }
        /// <summary>
        /// Runs for 38 bytes from 1533, which is 1533 + 38 = 1571, the offset of entry 100.
        /// </summary>
        public static string LoadString99() { return CachedStrings[99] ?? DecodeString(99, 1533, 38); }
        /// <summary>
        /// 25 bytes starting at 1571. Slots 0 to 532 are fixed at construction, so this call never
        /// resizes the cache.
        /// </summary>
        public static string LoadString100() { return CachedStrings[100] ?? DecodeString(100, 1571, 25); }
        public static string LoadString101() { return CachedStrings[101] ?? DecodeString(101, 1596, 12); }
        public static string LoadString102() { return CachedStrings[102] ?? DecodeString(102, 1608, 12); }
        public static string LoadString103() { return CachedStrings[103] ?? DecodeString(103, 1620, 13); }
        public static string LoadString104() { return CachedStrings[104] ?? DecodeString(104, 1633, 16); }
        public static string LoadString105() { return CachedStrings[105] ?? DecodeString(105, 1649, 16); }
        public static string LoadString106() { return CachedStrings[106] ?? DecodeString(106, 1665, 17); }
        public static string LoadString107() { return CachedStrings[107] ?? DecodeString(107, 1682, 22); }
        public static string LoadString108() { return CachedStrings[108] ?? DecodeString(108, 1704, 22); }
        public static string LoadString109() { return CachedStrings[109] ?? DecodeString(109, 1726, 19); }
        /// <summary>
        /// Entry 110 covers positions 1745 to 1763, and entry 111 starts at 1764.
        /// </summary>
        public static string LoadString110() { return CachedStrings[110] ?? DecodeString(110, 1745, 19); }
        public static string LoadString111() { return CachedStrings[111] ?? DecodeString(111, 1764, 19); }
        public static string LoadString112() { return CachedStrings[112] ?? DecodeString(112, 1783, 17); }
        public static string LoadString113() { return CachedStrings[113] ?? DecodeString(113, 1800, 26); }
        public static string LoadString114() { return CachedStrings[114] ?? DecodeString(114, 1826, 13); }
        public static string LoadString115() { return CachedStrings[115] ?? DecodeString(115, 1839, 18); }
        public static string LoadString116() { return CachedStrings[116] ?? DecodeString(116, 1857, 16); }
        public static string LoadString117() { return CachedStrings[117] ?? DecodeString(117, 1873, 21); }
        public static string LoadString118() { return CachedStrings[118] ?? DecodeString(118, 1894, 23); }
        public static string LoadString119() { return CachedStrings[119] ?? DecodeString(119, 1917, 23); }
        /// <summary>
        /// 23 bytes at 1940. Adding them gives 1963, the start of entry 121.
        /// </summary>
        public static string LoadString120() { return CachedStrings[120] ?? DecodeString(120, 1940, 23); }
        public static string LoadString121() { return CachedStrings[121] ?? DecodeString(121, 1963, 20); }
        public static string LoadString122() { return CachedStrings[122] ?? DecodeString(122, 1983, 7); }
        public static string LoadString123() { return CachedStrings[123] ?? DecodeString(123, 1990, 12); }
        public static string LoadString124() { return CachedStrings[124] ?? DecodeString(124, 2002, 24); }
        public static string LoadString125() { return CachedStrings[125] ?? DecodeString(125, 2026, 18); }
        public static string LoadString126() { return CachedStrings[126] ?? DecodeString(126, 2044, 25); }
        public static string LoadString127() { return CachedStrings[127] ?? DecodeString(127, 2069, 19); }
        public static string LoadString128() { return CachedStrings[128] ?? DecodeString(128, 2088, 26); }
        public static string LoadString129() { return CachedStrings[129] ?? DecodeString(129, 2114, 20); }
        /// <summary>
        /// Entry 130 spans 15 bytes from 2134 to 2148, and entry 131 starts at 2149.
        /// </summary>
        public static string LoadString130() { return CachedStrings[130] ?? DecodeString(130, 2134, 15); }
        public static string LoadString131() { return CachedStrings[131] ?? DecodeString(131, 2149, 11); }
        public static string LoadString132() { return CachedStrings[132] ?? DecodeString(132, 2160, 11); }
        public static string LoadString133() { return CachedStrings[133] ?? DecodeString(133, 2171, 11); }
        public static string LoadString134() { return CachedStrings[134] ?? DecodeString(134, 2182, 19); }
        public static string LoadString135() { return CachedStrings[135] ?? DecodeString(135, 2201, 15); }
        public static string LoadString136() { return CachedStrings[136] ?? DecodeString(136, 2216, 15); }
        public static string LoadString137() { return CachedStrings[137] ?? DecodeString(137, 2231, 7); }
        public static string LoadString138() { return CachedStrings[138] ?? DecodeString(138, 2238, 15); }
        public static string LoadString139() { return CachedStrings[139] ?? DecodeString(139, 2253, 11); }
        /// <summary>
        /// This 11-byte entry at 2264 has the same length as its neighbours 139 and 141. Equal
        /// lengths do not mean equal text, because each entry reads different positions of the
        /// buffer.
        /// </summary>
        public static string LoadString140() { return CachedStrings[140] ?? DecodeString(140, 2264, 11); }
        public static string LoadString141() { return CachedStrings[141] ?? DecodeString(141, 2275, 11); }
        public static string LoadString142() { return CachedStrings[142] ?? DecodeString(142, 2286, 19); }
        public static string LoadString143() { return CachedStrings[143] ?? DecodeString(143, 2305, 15); }
        public static string LoadString144() { return CachedStrings[144] ?? DecodeString(144, 2320, 13); }
        public static string LoadString145() { return CachedStrings[145] ?? DecodeString(145, 2333, 12); }
        public static string LoadString146() { return CachedStrings[146] ?? DecodeString(146, 2345, 13); }
        public static string LoadString147() { return CachedStrings[147] ?? DecodeString(147, 2358, 12); }
        public static string LoadString148() { return CachedStrings[148] ?? DecodeString(148, 2370, 16); }
        public static string LoadString149() { return CachedStrings[149] ?? DecodeString(149, 2386, 16); }
        /// <summary>
        /// Starts at 2402 = 2386 + 16 and spans 12 bytes to 2413.
        /// </summary>
        public static string LoadString150() { return CachedStrings[150] ?? DecodeString(150, 2402, 12); }
        public static string LoadString151() { return CachedStrings[151] ?? DecodeString(151, 2414, 12); }
        public static string LoadString152() { return CachedStrings[152] ?? DecodeString(152, 2426, 12); }
        public static string LoadString153() { return CachedStrings[153] ?? DecodeString(153, 2438, 20); }
        public static string LoadString154() { return CachedStrings[154] ?? DecodeString(154, 2458, 16); }
        public static string LoadString155() { return CachedStrings[155] ?? DecodeString(155, 2474, 16); }
        public static string LoadString156() { return CachedStrings[156] ?? DecodeString(156, 2490, 12); }
        public static string LoadString157() { return CachedStrings[157] ?? DecodeString(157, 2502, 12); }
        public static string LoadString158() { return CachedStrings[158] ?? DecodeString(158, 2514, 12); }
        public static string LoadString159() { return CachedStrings[159] ?? DecodeString(159, 2526, 20); }
        /// <summary>
        /// Covers 2546 to 2561, and entry 161 begins at 2546 + 16 = 2562.
        /// </summary>
        public static string LoadString160() { return CachedStrings[160] ?? DecodeString(160, 2546, 16); }
        public static string LoadString161() { return CachedStrings[161] ?? DecodeString(161, 2562, 7); }
        public static string LoadString162() { return CachedStrings[162] ?? DecodeString(162, 2569, 12); }
        public static string LoadString163() { return CachedStrings[163] ?? DecodeString(163, 2581, 20); }
        public static string LoadString164() { return CachedStrings[164] ?? DecodeString(164, 2601, 7); }
        public static string LoadString165() { return CachedStrings[165] ?? DecodeString(165, 2608, 12); }
        public static string LoadString166() { return CachedStrings[166] ?? DecodeString(166, 2620, 20); }
        public static string LoadString167() { return CachedStrings[167] ?? DecodeString(167, 2640, 9); }
        public static string LoadString168() { return CachedStrings[168] ?? DecodeString(168, 2649, 14); }
        public static string LoadString169() { return CachedStrings[169] ?? DecodeString(169, 2663, 22); }
        /// <summary>
        /// Spans 13 bytes from 2685, ending at 2697, so entry 171 starts at 2698.
        /// </summary>
        public static string LoadString170() { return CachedStrings[170] ?? DecodeString(170, 2685, 13); }
        public static string LoadString171() { return CachedStrings[171] ?? DecodeString(171, 2698, 18); }
        public static string LoadString172() { return CachedStrings[172] ?? DecodeString(172, 2716, 26); }
        public static string LoadString173() { return CachedStrings[173] ?? DecodeString(173, 2742, 13); }
        public static string LoadString174() { return CachedStrings[174] ?? DecodeString(174, 2755, 18); }
        public static string LoadString175() { return CachedStrings[175] ?? DecodeString(175, 2773, 26); }
        public static string LoadString176() { return CachedStrings[176] ?? DecodeString(176, 2799, 10); }
        public static string LoadString177() { return CachedStrings[177] ?? DecodeString(177, 2809, 15); }
        public static string LoadString178() { return CachedStrings[178] ?? DecodeString(178, 2824, 23); }
        public static string LoadString179() { return CachedStrings[179] ?? DecodeString(179, 2847, 10); }
        /// <summary>
        /// 15 bytes at 3174. Entry 201 uses 3174 + 15 = 3189.
        /// </summary>
        public static string LoadString180() { return CachedStrings[180] ?? DecodeString(180, 2857, 15); }
        public static string LoadString181() { return CachedStrings[181] ?? DecodeString(181, 2872, 23); }
        public static string LoadString182() { return CachedStrings[182] ?? DecodeString(182, 2895, 10); }
        public static string LoadString183() { return CachedStrings[183] ?? DecodeString(183, 2905, 15); }
        public static string LoadString184() { return CachedStrings[184] ?? DecodeString(184, 2920, 23); }
        public static string LoadString185() { return CachedStrings[185] ?? DecodeString(185, 2943, 16); }
        public static string LoadString186() { return CachedStrings[186] ?? DecodeString(186, 2959, 12); }
        public static string LoadString187() { return CachedStrings[187] ?? DecodeString(187, 2971, 12); }
        public static string LoadString188() { return CachedStrings[188] ?? DecodeString(188, 2983, 12); }
        public static string LoadString189() { return CachedStrings[189] ?? DecodeString(189, 2995, 20); }
        /// <summary>
        /// Occupies positions 3340 to 3350 and is the first of three consecutive 11-byte entries,
        /// at 3340, 3351 and 3362.
        /// </summary>
        public static string LoadString190() { return CachedStrings[190] ?? DecodeString(190, 3015, 16); }
        public static string LoadString191() { return CachedStrings[191] ?? DecodeString(191, 3031, 17); }
        public static string LoadString192() { return CachedStrings[192] ?? DecodeString(192, 3048, 13); }
        public static string LoadString193() { return CachedStrings[193] ?? DecodeString(193, 3061, 13); }
        public static string LoadString194() { return CachedStrings[194] ?? DecodeString(194, 3074, 13); }
        public static string LoadString195() { return CachedStrings[195] ?? DecodeString(195, 3087, 21); }
        public static string LoadString196() { return CachedStrings[196] ?? DecodeString(196, 3108, 17); }
        public static string LoadString197() { return CachedStrings[197] ?? DecodeString(197, 3125, 17); }
        public static string LoadString198() { return CachedStrings[198] ?? DecodeString(198, 3142, 19); }
        public static string LoadString199() { return CachedStrings[199] ?? DecodeString(199, 3161, 13); }
        /// <summary>
        /// Starts at 3479 and is 16 bytes long, so entry 221 begins at 3495.
        /// </summary>
        public static string LoadString200() { return CachedStrings[200] ?? DecodeString(200, 3174, 15); }
        public static string LoadString201() { return CachedStrings[201] ?? DecodeString(201, 3189, 13); }
        /// <summary>
        /// 28 bytes at 3521 end at position 3548, and entry 223 starts at 3549.
        /// </summary>
        public static string LoadString202() { return CachedStrings[202] ?? DecodeString(202, 3202, 15); }
        public static string LoadString203() { return CachedStrings[203] ?? DecodeString(203, 3217, 13); }
        public static string LoadString204() { return CachedStrings[204] ?? DecodeString(204, 3230, 15); }
        public static string LoadString205() { return CachedStrings[205] ?? DecodeString(205, 3245, 21); }
        public static string LoadString206() { return CachedStrings[206] ?? DecodeString(206, 3266, 23); }
        public static string LoadString207() { return CachedStrings[207] ?? DecodeString(207, 3289, 17); }
        public static string LoadString208() { return CachedStrings[208] ?? DecodeString(208, 3306, 19); }
        public static string LoadString209() { return CachedStrings[209] ?? DecodeString(209, 3325, 15); }
        /// <summary>
        /// Covers 3732 to 3760. Like every entry, its cache slot stays filled after the first call,
        /// so the 29 bytes are decoded only once unless two threads race on that first call.
        /// </summary>
        public static string LoadString210() { return CachedStrings[210] ?? DecodeString(210, 3340, 11); }
        public static string LoadString211() { return CachedStrings[211] ?? DecodeString(211, 3351, 11); }
        public static string LoadString212() { return CachedStrings[212] ?? DecodeString(212, 3362, 11); }
        public static string LoadString213() { return CachedStrings[213] ?? DecodeString(213, 3373, 19); }
        public static string LoadString214() { return CachedStrings[214] ?? DecodeString(214, 3392, 15); }
        public static string LoadString215() { return CachedStrings[215] ?? DecodeString(215, 3407, 16); }
        public static string LoadString216() { return CachedStrings[216] ?? DecodeString(216, 3423, 12); }
        public static string LoadString217() { return CachedStrings[217] ?? DecodeString(217, 3435, 12); }
        public static string LoadString218() { return CachedStrings[218] ?? DecodeString(218, 3447, 12); }
        public static string LoadString219() { return CachedStrings[219] ?? DecodeString(219, 3459, 20); }
        /// <summary>
        /// 23 bytes from 3954 give an end offset of 3977, where entry 241 starts.
        /// </summary>
        public static string LoadString220() { return CachedStrings[220] ?? DecodeString(220, 3479, 16); }
        public static string LoadString221() { return CachedStrings[221] ?? DecodeString(221, 3495, 26); }
        public static string LoadString222() { return CachedStrings[222] ?? DecodeString(222, 3521, 28); }
        public static string LoadString223() { return CachedStrings[223] ?? DecodeString(223, 3549, 29); }
        public static string LoadString224() { return CachedStrings[224] ?? DecodeString(224, 3578, 29); }
        public static string LoadString225() { return CachedStrings[225] ?? DecodeString(225, 3607, 21); }
        public static string LoadString226() { return CachedStrings[226] ?? DecodeString(226, 3628, 24); }
        public static string LoadString227() { return CachedStrings[227] ?? DecodeString(227, 3652, 27); }
        public static string LoadString228() { return CachedStrings[228] ?? DecodeString(228, 3679, 26); }
        public static string LoadString229() { return CachedStrings[229] ?? DecodeString(229, 3705, 27); }
        /// <summary>
        /// Spans 4175 to 4196, and 4175 + 22 = 4197 feeds entry 251.
        /// </summary>
        public static string LoadString230() { return CachedStrings[230] ?? DecodeString(230, 3732, 29); }
        public static string LoadString231() { return CachedStrings[231] ?? DecodeString(231, 3761, 26); }
        public static string LoadString232() { return CachedStrings[232] ?? DecodeString(232, 3787, 25); }
        public static string LoadString233() { return CachedStrings[233] ?? DecodeString(233, 3812, 26); }
        public static string LoadString234() { return CachedStrings[234] ?? DecodeString(234, 3838, 28); }
        public static string LoadString235() { return CachedStrings[235] ?? DecodeString(235, 3866, 11); }
        public static string LoadString236() { return CachedStrings[236] ?? DecodeString(236, 3877, 16); }
        public static string LoadString237() { return CachedStrings[237] ?? DecodeString(237, 3893, 17); }
        public static string LoadString238() { return CachedStrings[238] ?? DecodeString(238, 3910, 22); }
        public static string LoadString239() { return CachedStrings[239] ?? DecodeString(239, 3932, 22); }
        /// <summary>
        /// Starts at 4399 = 4372 + 27 and is itself 27 bytes long, so entry 261 starts at 4426.
        /// </summary>
        public static string LoadString240() { return CachedStrings[240] ?? DecodeString(240, 3954, 23); }
        public static string LoadString241() { return CachedStrings[241] ?? DecodeString(241, 3977, 25); }
        /// <summary>
        /// A 33-byte entry at 4452 ending at 4484, followed by a 12-byte entry at 4485.
        /// </summary>
        public static string LoadString242() { return CachedStrings[242] ?? DecodeString(242, 4002, 25); }
        public static string LoadString243() { return CachedStrings[243] ?? DecodeString(243, 4027, 25); }
        /// <summary>
        /// 34 bytes at 4497 cover positions 4497 to 4530, and entry 265 repeats the same length
        /// from 4531.
        /// </summary>
        public static string LoadString244() { return CachedStrings[244] ?? DecodeString(244, 4052, 19); }
        public static string LoadString245() { return CachedStrings[245] ?? DecodeString(245, 4071, 19); }
        public static string LoadString246() { return CachedStrings[246] ?? DecodeString(246, 4090, 20); }
        public static string LoadString247() { return CachedStrings[247] ?? DecodeString(247, 4110, 21); }
        public static string LoadString248() { return CachedStrings[248] ?? DecodeString(248, 4131, 21); }
        public static string LoadString249() { return CachedStrings[249] ?? DecodeString(249, 4152, 23); }
        /// <summary>
        /// The first of six consecutive 18-byte entries, at 4635, 4653, 4671, 4689, 4707 and 4725.
        /// Each offset is the previous offset plus 18.
        /// </summary>
        public static string LoadString250() { return CachedStrings[250] ?? DecodeString(250, 4175, 22); }
        public static string LoadString251() { return CachedStrings[251] ?? DecodeString(251, 4197, 24); }
        public static string LoadString252() { return CachedStrings[252] ?? DecodeString(252, 4221, 20); }
        public static string LoadString253() { return CachedStrings[253] ?? DecodeString(253, 4241, 19); }
        public static string LoadString254() { return CachedStrings[254] ?? DecodeString(254, 4260, 25); }
        public static string LoadString255() { return CachedStrings[255] ?? DecodeString(255, 4285, 25); }
        public static string LoadString256() { return CachedStrings[256] ?? DecodeString(256, 4310, 24); }
        public static string LoadString257() { return CachedStrings[257] ?? DecodeString(257, 4334, 23); }
        public static string LoadString258() { return CachedStrings[258] ?? DecodeString(258, 4357, 15); }
        public static string LoadString259() { return CachedStrings[259] ?? DecodeString(259, 4372, 27); }
        /// <summary>
        /// 20 bytes at 4821 end at 4840, and entry 281 starts at 4841.
        /// </summary>
        public static string LoadString260() { return CachedStrings[260] ?? DecodeString(260, 4399, 27); }
        public static string LoadString261() { return CachedStrings[261] ?? DecodeString(261, 4426, 26); }
        public static string LoadString262() { return CachedStrings[262] ?? DecodeString(262, 4452, 33); }
        public static string LoadString263() { return CachedStrings[263] ?? DecodeString(263, 4485, 12); }
        public static string LoadString264() { return CachedStrings[264] ?? DecodeString(264, 4497, 34); }
        public static string LoadString265() { return CachedStrings[265] ?? DecodeString(265, 4531, 34); }
        public static string LoadString266() { return CachedStrings[266] ?? DecodeString(266, 4565, 18); }
        public static string LoadString267() { return CachedStrings[267] ?? DecodeString(267, 4583, 21); }
        public static string LoadString268() { return CachedStrings[268] ?? DecodeString(268, 4604, 11); }
        public static string LoadString269() { return CachedStrings[269] ?? DecodeString(269, 4615, 20); }
        /// <summary>
        /// Spans 22 bytes from 4993, so it runs to 5014 and entry 291 starts at 5015.
        /// </summary>
        public static string LoadString270() { return CachedStrings[270] ?? DecodeString(270, 4635, 18); }
        public static string LoadString271() { return CachedStrings[271] ?? DecodeString(271, 4653, 18); }
        public static string LoadString272() { return CachedStrings[272] ?? DecodeString(272, 4671, 18); }
        public static string LoadString273() { return CachedStrings[273] ?? DecodeString(273, 4689, 18); }
        public static string LoadString274() { return CachedStrings[274] ?? DecodeString(274, 4707, 18); }
        public static string LoadString275() { return CachedStrings[275] ?? DecodeString(275, 4725, 18); }
        public static string LoadString276() { return CachedStrings[276] ?? DecodeString(276, 4743, 17); }
        public static string LoadString277() { return CachedStrings[277] ?? DecodeString(277, 4760, 17); }
        public static string LoadString278() { return CachedStrings[278] ?? DecodeString(278, 4777, 25); }
        public static string LoadString279() { return CachedStrings[279] ?? DecodeString(279, 4802, 19); }
        /// <summary>
        /// Covers 5169 to 5187, and entry 301 starts at 5188.
        /// </summary>
        public static string LoadString280() { return CachedStrings[280] ?? DecodeString(280, 4821, 20); }
        public static string LoadString281() { return CachedStrings[281] ?? DecodeString(281, 4841, 18); }
        public static string LoadString282() { return CachedStrings[282] ?? DecodeString(282, 4859, 22); }
        public static string LoadString283() { return CachedStrings[283] ?? DecodeString(283, 4881, 17); }
        public static string LoadString284() { return CachedStrings[284] ?? DecodeString(284, 4898, 16); }
        public static string LoadString285() { return CachedStrings[285] ?? DecodeString(285, 4914, 15); }
        public static string LoadString286() { return CachedStrings[286] ?? DecodeString(286, 4929, 16); }
        public static string LoadString287() { return CachedStrings[287] ?? DecodeString(287, 4945, 17); }
        public static string LoadString288() { return CachedStrings[288] ?? DecodeString(288, 4962, 17); }
        public static string LoadString289() { return CachedStrings[289] ?? DecodeString(289, 4979, 14); }
        /// <summary>
        /// 20 bytes at 5317. Adding them gives 5337, the offset of entry 311.
        /// </summary>
        public static string LoadString290() { return CachedStrings[290] ?? DecodeString(290, 4993, 22); }
        public static string LoadString291() { return CachedStrings[291] ?? DecodeString(291, 5015, 19); }
        public static string LoadString292() { return CachedStrings[292] ?? DecodeString(292, 5034, 9); }
        public static string LoadString293() { return CachedStrings[293] ?? DecodeString(293, 5043, 14); }
        public static string LoadString294() { return CachedStrings[294] ?? DecodeString(294, 5057, 16); }
        public static string LoadString295() { return CachedStrings[295] ?? DecodeString(295, 5073, 25); }
        public static string LoadString296() { return CachedStrings[296] ?? DecodeString(296, 5098, 16); }
        public static string LoadString297() { return CachedStrings[297] ?? DecodeString(297, 5114, 19); }
        public static string LoadString298() { return CachedStrings[298] ?? DecodeString(298, 5133, 18); }
        public static string LoadString299() { return CachedStrings[299] ?? DecodeString(299, 5151, 18); }
        /// <summary>
        /// Spans positions 5533 to 5553, and entry 321 begins at 5554.
        /// </summary>
        public static string LoadString300() { return CachedStrings[300] ?? DecodeString(300, 5169, 19); }
        public static string LoadString301() { return CachedStrings[301] ?? DecodeString(301, 5188, 19); }
        public static string LoadString302() { return CachedStrings[302] ?? DecodeString(302, 5207, 16); }
        public static string LoadString303() { return CachedStrings[303] ?? DecodeString(303, 5223, 12); }
        /// <summary>
        /// One byte at 5623, right after the 18 bytes of entry 323 (5605 + 18 = 5623). The next
        /// entry starts at 5624.
        /// </summary>
        public static string LoadString304() { return CachedStrings[304] ?? DecodeString(304, 5235, 15); }
        public static string LoadString305() { return CachedStrings[305] ?? DecodeString(305, 5250, 11); }
        public static string LoadString306() { return CachedStrings[306] ?? DecodeString(306, 5261, 11); }
        public static string LoadString307() { return CachedStrings[307] ?? DecodeString(307, 5272, 11); }
        public static string LoadString308() { return CachedStrings[308] ?? DecodeString(308, 5283, 19); }
        /// <summary>
        /// Another single-byte entry, at 5726 = 5693 + 33. The same rule applies: a byte of 128 or
        /// above on its own decodes to U+FFFD.
        /// </summary>
        public static string LoadString309() { return CachedStrings[309] ?? DecodeString(309, 5302, 15); }
        /// <summary>
        /// Starts at 5727, one past entry 329, and spans 10 bytes to 5736.
        /// </summary>
        public static string LoadString310() { return CachedStrings[310] ?? DecodeString(310, 5317, 20); }
        public static string LoadString311() { return CachedStrings[311] ?? DecodeString(311, 5337, 16); }
        public static string LoadString312() { return CachedStrings[312] ?? DecodeString(312, 5353, 19); }
        public static string LoadString313() { return CachedStrings[313] ?? DecodeString(313, 5372, 15); }
        public static string LoadString314() { return CachedStrings[314] ?? DecodeString(314, 5387, 24); }
        public static string LoadString315() { return CachedStrings[315] ?? DecodeString(315, 5411, 24); }
        public static string LoadString316() { return CachedStrings[316] ?? DecodeString(316, 5435, 25); }
        public static string LoadString317() { return CachedStrings[317] ?? DecodeString(317, 5460, 25); }
        /// <summary>
        /// 42 bytes from 5900, so positions 5900 to 5941, and entry 339 starts at 5942.
        /// </summary>
        public static string LoadString318() { return CachedStrings[318] ?? DecodeString(318, 5485, 24); }
        public static string LoadString319() { return CachedStrings[319] ?? DecodeString(319, 5509, 24); }
        public static string LoadString320() { return CachedStrings[320] ?? DecodeString(320, 5533, 21); }
        /// <summary>
        /// 43 bytes at 5995 end at 6037, and entry 342 starts at 6038.
        /// </summary>
        public static string LoadString321() { return CachedStrings[321] ?? DecodeString(321, 5554, 25); }
        public static string LoadString322() { return CachedStrings[322] ?? DecodeString(322, 5579, 26); }
        public static string LoadString323() { return CachedStrings[323] ?? DecodeString(323, 5605, 18); }
        public static string LoadString324() { return CachedStrings[324] ?? DecodeString(324, 5623, 1); }
        public static string LoadString325() { return CachedStrings[325] ?? DecodeString(325, 5624, 25); }
        public static string LoadString326() { return CachedStrings[326] ?? DecodeString(326, 5649, 6); }
        public static string LoadString327() { return CachedStrings[327] ?? DecodeString(327, 5655, 38); }
        /// <summary>
        /// At 47 bytes this is the longest entry in this region, covering 6237 to 6283. Entry 349
        /// starts at 6284.
        /// </summary>
        public static string LoadString328() { return CachedStrings[328] ?? DecodeString(328, 5693, 33); }
        public static string LoadString329() { return CachedStrings[329] ?? DecodeString(329, 5726, 1); }
        /// <summary>
        /// Spans 35 bytes from 6311, reaching 6345, and entry 351 starts at 6346.
        /// </summary>
        public static string LoadString330() { return CachedStrings[330] ?? DecodeString(330, 5727, 10); }
        public static string LoadString331() { return CachedStrings[331] ?? DecodeString(331, 5737, 38); }
        public static string LoadString332() { return CachedStrings[332] ?? DecodeString(332, 5775, 3); }
        public static string LoadString333() { return CachedStrings[333] ?? DecodeString(333, 5778, 23); }
        public static string LoadString334() { return CachedStrings[334] ?? DecodeString(334, 5801, 27); }
        public static string LoadString335() { return CachedStrings[335] ?? DecodeString(335, 5828, 24); }
        public static string LoadString336() { return CachedStrings[336] ?? DecodeString(336, 5852, 21); }
        public static string LoadString337() { return CachedStrings[337] ?? DecodeString(337, 5873, 27); }
        public static string LoadString338() { return CachedStrings[338] ?? DecodeString(338, 5900, 42); }
        public static string LoadString339() { return CachedStrings[339] ?? DecodeString(339, 5942, 25); }
        /// <summary>
        /// Runs from 6421 to 6428. This and the neighbouring entries are mostly between 4 and 11
        /// bytes long.
        /// </summary>
        public static string LoadString340() { return CachedStrings[340] ?? DecodeString(340, 5967, 28); }
        public static string LoadString341() { return CachedStrings[341] ?? DecodeString(341, 5995, 43); }
        public static string LoadString342() { return CachedStrings[342] ?? DecodeString(342, 6038, 35); }
        public static string LoadString343() { return CachedStrings[343] ?? DecodeString(343, 6073, 41); }
        public static string LoadString344() { return CachedStrings[344] ?? DecodeString(344, 6114, 40); }
        public static string LoadString345() { return CachedStrings[345] ?? DecodeString(345, 6154, 31); }
        public static string LoadString346() { return CachedStrings[346] ?? DecodeString(346, 6185, 34); }
        public static string LoadString347() { return CachedStrings[347] ?? DecodeString(347, 6219, 18); }
        public static string LoadString348() { return CachedStrings[348] ?? DecodeString(348, 6237, 47); }
        public static string LoadString349() { return CachedStrings[349] ?? DecodeString(349, 6284, 27); }
        /// <summary>
        /// 7 bytes at 6494, so entry 371 starts at 6501.
        /// </summary>
        public static string LoadString350() { return CachedStrings[350] ?? DecodeString(350, 6311, 35); }
        public static string LoadString351() { return CachedStrings[351] ?? DecodeString(351, 6346, 5); }
        public static string LoadString352() { return CachedStrings[352] ?? DecodeString(352, 6351, 6); }
        public static string LoadString353() { return CachedStrings[353] ?? DecodeString(353, 6357, 28); }
        public static string LoadString354() { return CachedStrings[354] ?? DecodeString(354, 6385, 7); }
        public static string LoadString355() { return CachedStrings[355] ?? DecodeString(355, 6392, 4); }
        public static string LoadString356() { return CachedStrings[356] ?? DecodeString(356, 6396, 7); }
        public static string LoadString357() { return CachedStrings[357] ?? DecodeString(357, 6403, 7); }
        public static string LoadString358() { return CachedStrings[358] ?? DecodeString(358, 6410, 5); }
        public static string LoadString359() { return CachedStrings[359] ?? DecodeString(359, 6415, 6); }
        /// <summary>
        /// Covers 6578 to 6582, and entry 381 starts at 6583.
        /// </summary>
        public static string LoadString360() { return CachedStrings[360] ?? DecodeString(360, 6421, 8); }
        public static string LoadString361() { return CachedStrings[361] ?? DecodeString(361, 6429, 7); }
        public static string LoadString362() { return CachedStrings[362] ?? DecodeString(362, 6436, 7); }
        public static string LoadString363() { return CachedStrings[363] ?? DecodeString(363, 6443, 7); }
        public static string LoadString364() { return CachedStrings[364] ?? DecodeString(364, 6450, 5); }
        public static string LoadString365() { return CachedStrings[365] ?? DecodeString(365, 6455, 7); }
        public static string LoadString366() { return CachedStrings[366] ?? DecodeString(366, 6462, 8); }
        public static string LoadString367() { return CachedStrings[367] ?? DecodeString(367, 6470, 7); }
        public static string LoadString368() { return CachedStrings[368] ?? DecodeString(368, 6477, 10); }
        public static string LoadString369() { return CachedStrings[369] ?? DecodeString(369, 6487, 7); }
        /// <summary>
        /// 12 bytes at 6656 end at 6667, and entry 391 starts at 6668.
        /// </summary>
        public static string LoadString370() { return CachedStrings[370] ?? DecodeString(370, 6494, 7); }
        public static string LoadString371() { return CachedStrings[371] ?? DecodeString(371, 6501, 8); }
        public static string LoadString372() { return CachedStrings[372] ?? DecodeString(372, 6509, 8); }
        public static string LoadString373() { return CachedStrings[373] ?? DecodeString(373, 6517, 9); }
        public static string LoadString374() { return CachedStrings[374] ?? DecodeString(374, 6526, 7); }
        public static string LoadString375() { return CachedStrings[375] ?? DecodeString(375, 6533, 11); }
        public static string LoadString376() { return CachedStrings[376] ?? DecodeString(376, 6544, 9); }
        public static string LoadString377() { return CachedStrings[377] ?? DecodeString(377, 6553, 10); }
        public static string LoadString378() { return CachedStrings[378] ?? DecodeString(378, 6563, 7); }
        public static string LoadString379() { return CachedStrings[379] ?? DecodeString(379, 6570, 8); }
        /// <summary>
        /// Spans 28 bytes from 6830, so entry 401 starts at 6858.
        /// </summary>
        public static string LoadString380() { return CachedStrings[380] ?? DecodeString(380, 6578, 5); }
        public static string LoadString381() { return CachedStrings[381] ?? DecodeString(381, 6583, 6); }
        public static string LoadString382() { return CachedStrings[382] ?? DecodeString(382, 6589, 6); }
        public static string LoadString383() { return CachedStrings[383] ?? DecodeString(383, 6595, 8); }
        public static string LoadString384() { return CachedStrings[384] ?? DecodeString(384, 6603, 7); }
        public static string LoadString385() { return CachedStrings[385] ?? DecodeString(385, 6610, 11); }
        public static string LoadString386() { return CachedStrings[386] ?? DecodeString(386, 6621, 11); }
        public static string LoadString387() { return CachedStrings[387] ?? DecodeString(387, 6632, 9); }
        public static string LoadString388() { return CachedStrings[388] ?? DecodeString(388, 6641, 7); }
        /// <summary>
        /// 42 bytes at 7008 cover positions 7008 to 7049, and a 3-byte entry follows at 7050.
        /// </summary>
        public static string LoadString389() { return CachedStrings[389] ?? DecodeString(389, 6648, 8); }
        public static string LoadString390() { return CachedStrings[390] ?? DecodeString(390, 6656, 12); }
        public static string LoadString391() { return CachedStrings[391] ?? DecodeString(391, 6668, 14); }
        public static string LoadString392() { return CachedStrings[392] ?? DecodeString(392, 6682, 11); }
        public static string LoadString393() { return CachedStrings[393] ?? DecodeString(393, 6693, 11); }
        /// <summary>
        /// 39 bytes from 7110 end at 7148, and entry 415 begins at 7149.
        /// </summary>
        public static string LoadString394() { return CachedStrings[394] ?? DecodeString(394, 6704, 27); }
        public static string LoadString395() { return CachedStrings[395] ?? DecodeString(395, 6731, 10); }
        /// <summary>
        /// Single byte at 7162 = 7149 + 13, then entry 417 at 7163.
        /// </summary>
        public static string LoadString396() { return CachedStrings[396] ?? DecodeString(396, 6741, 34); }
        public static string LoadString397() { return CachedStrings[397] ?? DecodeString(397, 6775, 22); }
        public static string LoadString398() { return CachedStrings[398] ?? DecodeString(398, 6797, 17); }
        public static string LoadString399() { return CachedStrings[399] ?? DecodeString(399, 6814, 16); }
        /// <summary>
        /// 8 bytes at 7189, then a 2-byte entry at 7197.
        /// </summary>
        public static string LoadString400() { return CachedStrings[400] ?? DecodeString(400, 6830, 28); }
        public static string LoadString401() { return CachedStrings[401] ?? DecodeString(401, 6858, 22); }
        public static string LoadString402() { return CachedStrings[402] ?? DecodeString(402, 6880, 34); }
        public static string LoadString403() { return CachedStrings[403] ?? DecodeString(403, 6914, 15); }
        public static string LoadString404() { return CachedStrings[404] ?? DecodeString(404, 6929, 8); }
        public static string LoadString405() { return CachedStrings[405] ?? DecodeString(405, 6937, 31); }
        /// <summary>
        /// The first of a run of short entries with 2 to 5 bytes, from 7301 to 7323. Entries 426
        /// and 427 are both 3 bytes, at 7301 and 7304.
        /// </summary>
        public static string LoadString406() { return CachedStrings[406] ?? DecodeString(406, 6968, 27); }
        public static string LoadString407() { return CachedStrings[407] ?? DecodeString(407, 6995, 7); }
        public static string LoadString408() { return CachedStrings[408] ?? DecodeString(408, 7002, 6); }
        public static string LoadString409() { return CachedStrings[409] ?? DecodeString(409, 7008, 42); }
        public static string LoadString410() { return CachedStrings[410] ?? DecodeString(410, 7050, 3); }
        public static string LoadString411() { return CachedStrings[411] ?? DecodeString(411, 7053, 5); }
        public static string LoadString412() { return CachedStrings[412] ?? DecodeString(412, 7058, 27); }
        /// <summary>
        /// At 59 bytes this is far longer than the short entries before it. It covers 7324 to 7382,
        /// and entry 434 starts at 7383.
        /// </summary>
        public static string LoadString413() { return CachedStrings[413] ?? DecodeString(413, 7085, 25); }
        public static string LoadString414() { return CachedStrings[414] ?? DecodeString(414, 7110, 39); }
        public static string LoadString415() { return CachedStrings[415] ?? DecodeString(415, 7149, 13); }
        public static string LoadString416() { return CachedStrings[416] ?? DecodeString(416, 7162, 1); }
        public static string LoadString417() { return CachedStrings[417] ?? DecodeString(417, 7163, 6); }
        /// <summary>
        /// 48 bytes from 7452, so it ends at 7499, and entry 439 starts at 7500.
        /// </summary>
        public static string LoadString418() { return CachedStrings[418] ?? DecodeString(418, 7169, 10); }
        public static string LoadString419() { return CachedStrings[419] ?? DecodeString(419, 7179, 10); }
        /// <summary>
        /// Two bytes at 7508 = 7500 + 8, and entry 441 starts at 7510.
        /// </summary>
        public static string LoadString420() { return CachedStrings[420] ?? DecodeString(420, 7189, 8); }
        public static string LoadString421() { return CachedStrings[421] ?? DecodeString(421, 7197, 2); }
        public static string LoadString422() { return CachedStrings[422] ?? DecodeString(422, 7199, 42); }
        public static string LoadString423() { return CachedStrings[423] ?? DecodeString(423, 7241, 31); }
        public static string LoadString424() { return CachedStrings[424] ?? DecodeString(424, 7272, 20); }
        public static string LoadString425() { return CachedStrings[425] ?? DecodeString(425, 7292, 9); }
        public static string LoadString426() { return CachedStrings[426] ?? DecodeString(426, 7301, 3); }
        /// <summary>
        /// This and entry 448 are both 45 bytes, at 7635 and 7680 (7635 + 45 = 7680).
        /// </summary>
        public static string LoadString427() { return CachedStrings[427] ?? DecodeString(427, 7304, 3); }
        public static string LoadString428() { return CachedStrings[428] ?? DecodeString(428, 7307, 4); }
        public static string LoadString429() { return CachedStrings[429] ?? DecodeString(429, 7311, 4); }
        /// <summary>
        /// 55 bytes at 7752 end at 7806, and entry 451 starts at 7807.
        /// </summary>
        public static string LoadString430() { return CachedStrings[430] ?? DecodeString(430, 7315, 5); }
        public static string LoadString431() { return CachedStrings[431] ?? DecodeString(431, 7320, 2); }
        public static string LoadString432() { return CachedStrings[432] ?? DecodeString(432, 7322, 2); }
        public static string LoadString433() { return CachedStrings[433] ?? DecodeString(433, 7324, 59); }
        public static string LoadString434() { return CachedStrings[434] ?? DecodeString(434, 7383, 23); }
        /// <summary>
        /// 67 bytes from 7917, so positions 7917 to 7983, and entry 456, at 68 bytes, starts at
        /// 7984.
        /// </summary>
        public static string LoadString435() { return CachedStrings[435] ?? DecodeString(435, 7406, 13); }
        public static string LoadString436() { return CachedStrings[436] ?? DecodeString(436, 7419, 10); }
        public static string LoadString437() { return CachedStrings[437] ?? DecodeString(437, 7429, 23); }
        public static string LoadString438() { return CachedStrings[438] ?? DecodeString(438, 7452, 48); }
        public static string LoadString439() { return CachedStrings[439] ?? DecodeString(439, 7500, 8); }
        /// <summary>
        /// 70 bytes at 8187. Adding them gives 8257, the offset of entry 461.
        /// </summary>
        public static string LoadString440() { return CachedStrings[440] ?? DecodeString(440, 7508, 2); }
        public static string LoadString441() { return CachedStrings[441] ?? DecodeString(441, 7510, 24); }
        /// <summary>
        /// At 91 bytes, this is the largest entry in the table. It covers 8311 to 8401, and entry
        /// 463 starts at 8402. Its decoded string can have anywhere from 23 to 91 characters,
        /// depending on how many bytes each UTF-8 character uses.
        /// </summary>
        public static string LoadString442() { return CachedStrings[442] ?? DecodeString(442, 7534, 21); }
        public static string LoadString443() { return CachedStrings[443] ?? DecodeString(443, 7555, 11); }
        public static string LoadString444() { return CachedStrings[444] ?? DecodeString(444, 7566, 25); }
        public static string LoadString445() { return CachedStrings[445] ?? DecodeString(445, 7591, 16); }
        public static string LoadString446() { return CachedStrings[446] ?? DecodeString(446, 7607, 28); }
        public static string LoadString447() { return CachedStrings[447] ?? DecodeString(447, 7635, 45); }
        public static string LoadString448() { return CachedStrings[448] ?? DecodeString(448, 7680, 45); }
        public static string LoadString449() { return CachedStrings[449] ?? DecodeString(449, 7725, 27); }
        /// <summary>
        /// 65 bytes from 8679 end at 8743, and entry 471 starts at 8744.
        /// </summary>
        public static string LoadString450() { return CachedStrings[450] ?? DecodeString(450, 7752, 55); }
        public static string LoadString451() { return CachedStrings[451] ?? DecodeString(451, 7807, 42); }
        public static string LoadString452() { return CachedStrings[452] ?? DecodeString(452, 7849, 19); }
        public static string LoadString453() { return CachedStrings[453] ?? DecodeString(453, 7868, 24); }
        public static string LoadString454() { return CachedStrings[454] ?? DecodeString(454, 7892, 25); }
        /// <summary>
        /// 76 bytes at 8969, which sums to 9045, the start of entry 476.
        /// </summary>
        public static string LoadString455() { return CachedStrings[455] ?? DecodeString(455, 7917, 67); }
        public static string LoadString456() { return CachedStrings[456] ?? DecodeString(456, 7984, 68); }
        public static string LoadString457() { return CachedStrings[457] ?? DecodeString(457, 8052, 27); }
        public static string LoadString458() { return CachedStrings[458] ?? DecodeString(458, 8079, 52); }
        public static string LoadString459() { return CachedStrings[459] ?? DecodeString(459, 8131, 56); }
        /// <summary>
        /// 12 bytes at 9117, and entry 481 starts at 9129.
        /// </summary>
        public static string LoadString460() { return CachedStrings[460] ?? DecodeString(460, 8187, 70); }
        public static string LoadString461() { return CachedStrings[461] ?? DecodeString(461, 8257, 54); }
        /// <summary>
        /// Begins a run of 28 consecutive 46-byte entries, 482 through 509. Each one's offset is
        /// 9167 plus 46 times its distance from entry 482. For example, entry 490 is 8 entries
        /// later, so 9167 + 8 × 46 = 9535, which matches its offset.
        /// </summary>
        public static string LoadString462() { return CachedStrings[462] ?? DecodeString(462, 8311, 91); }
        public static string LoadString463() { return CachedStrings[463] ?? DecodeString(463, 8402, 50); }
        public static string LoadString464() { return CachedStrings[464] ?? DecodeString(464, 8452, 32); }
        public static string LoadString465() { return CachedStrings[465] ?? DecodeString(465, 8484, 44); }
        public static string LoadString466() { return CachedStrings[466] ?? DecodeString(466, 8528, 26); }
        public static string LoadString467() { return CachedStrings[467] ?? DecodeString(467, 8554, 40); }
        public static string LoadString468() { return CachedStrings[468] ?? DecodeString(468, 8594, 23); }
        public static string LoadString469() { return CachedStrings[469] ?? DecodeString(469, 8617, 62); }
        public static string LoadString470() { return CachedStrings[470] ?? DecodeString(470, 8679, 65); }
        public static string LoadString471() { return CachedStrings[471] ?? DecodeString(471, 8744, 53); }
        public static string LoadString472() { return CachedStrings[472] ?? DecodeString(472, 8797, 71); }
        public static string LoadString473() { return CachedStrings[473] ?? DecodeString(473, 8868, 50); }
        public static string LoadString474() { return CachedStrings[474] ?? DecodeString(474, 8918, 51); }
        /// <summary>
        /// Offset 9765 = 9167 + 13 × 46, since entry 495 is 13 positions after entry 482.
        /// </summary>
        public static string LoadString475() { return CachedStrings[475] ?? DecodeString(475, 8969, 76); }
        public static string LoadString476() { return CachedStrings[476] ?? DecodeString(476, 9045, 33); }
        public static string LoadString477() { return CachedStrings[477] ?? DecodeString(477, 9078, 12); }
        public static string LoadString478() { return CachedStrings[478] ?? DecodeString(478, 9090, 15); }
        public static string LoadString479() { return CachedStrings[479] ?? DecodeString(479, 9105, 12); }
        public static string LoadString480() { return CachedStrings[480] ?? DecodeString(480, 9117, 12); }
        public static string LoadString481() { return CachedStrings[481] ?? DecodeString(481, 9129, 38); }
        public static string LoadString482() { return CachedStrings[482] ?? DecodeString(482, 9167, 46); }
        public static string LoadString483() { return CachedStrings[483] ?? DecodeString(483, 9213, 46); }
        public static string LoadString484() { return CachedStrings[484] ?? DecodeString(484, 9259, 46); }
        public static string LoadString485() { return CachedStrings[485] ?? DecodeString(485, 9305, 46); }
        public static string LoadString486() { return CachedStrings[486] ?? DecodeString(486, 9351, 46); }
        public static string LoadString487() { return CachedStrings[487] ?? DecodeString(487, 9397, 46); }
        public static string LoadString488() { return CachedStrings[488] ?? DecodeString(488, 9443, 46); }
        /// <summary>
        /// Last entry of the 46-byte run: 9167 + 27 × 46 = 10409, and 10409 + 46 = 10455 is where
        /// entry 510 starts.
        /// </summary>
        public static string LoadString489() { return CachedStrings[489] ?? DecodeString(489, 9489, 46); }
        /// <summary>
        /// 30 bytes at 10455. Entry 511 has the same length at 10485, and then three 10-byte
        /// entries start at 10515.
        /// </summary>
        public static string LoadString490() { return CachedStrings[490] ?? DecodeString(490, 9535, 46); }
        public static string LoadString491() { return CachedStrings[491] ?? DecodeString(491, 9581, 46); }
        public static string LoadString492() { return CachedStrings[492] ?? DecodeString(492, 9627, 46); }
        public static string LoadString493() { return CachedStrings[493] ?? DecodeString(493, 9673, 46); }
        public static string LoadString494() { return CachedStrings[494] ?? DecodeString(494, 9719, 46); }
        public static string LoadString495() { return CachedStrings[495] ?? DecodeString(495, 9765, 46); }
        public static string LoadString496() { return CachedStrings[496] ?? DecodeString(496, 9811, 46); }
        /// <summary>
        /// 40 bytes from 10601 reach 10640, and entry 518 starts at 10641.
        /// </summary>
        public static string LoadString497() { return CachedStrings[497] ?? DecodeString(497, 9857, 46); }
        /// <summary>
        /// Covers 10641 to 10690. At 50 bytes it is the longest entry in the final part of the
        /// table.
        /// </summary>
        public static string LoadString498() { return CachedStrings[498] ?? DecodeString(498, 9903, 46); }
        public static string LoadString499() { return CachedStrings[499] ?? DecodeString(499, 9949, 46); }
        public static string LoadString500() { return CachedStrings[500] ?? DecodeString(500, 9995, 46); }
        public static string LoadString501() { return CachedStrings[501] ?? DecodeString(501, 10041, 46); }
        /// <summary>
        /// Two bytes at 10791, right after entry 521 (10761 + 30 = 10791). Entry 523 is also 2
        /// bytes, at 10793.
        /// </summary>
        public static string LoadString502() { return CachedStrings[502] ?? DecodeString(502, 10087, 46); }
        public static string LoadString503() { return CachedStrings[503] ?? DecodeString(503, 10133, 46); }
        /// <summary>
        /// 42 bytes at 10795 end at 10836, and entry 525 starts at 10837.
        /// </summary>
        public static string LoadString504() { return CachedStrings[504] ?? DecodeString(504, 10179, 46); }
        public static string LoadString505() { return CachedStrings[505] ?? DecodeString(505, 10225, 46); }
        public static string LoadString506() { return CachedStrings[506] ?? DecodeString(506, 10271, 46); }
        public static string LoadString507() { return CachedStrings[507] ?? DecodeString(507, 10317, 46); }
        public static string LoadString508() { return CachedStrings[508] ?? DecodeString(508, 10363, 46); }
        public static string LoadString509() { return CachedStrings[509] ?? DecodeString(509, 10409, 46); }
        /// <summary>
        /// 31 bytes from 10985, so entry 531 starts at 11016.
        /// </summary>
        public static string LoadString510() { return CachedStrings[510] ?? DecodeString(510, 10455, 30); }
        /// <summary>
        /// 36 bytes at 11016 end at position 11051, and the final entry starts at 11052.
        /// </summary>
        public static string LoadString511() { return CachedStrings[511] ?? DecodeString(511, 10485, 30); }
        public static string LoadString512() { return CachedStrings[512] ?? DecodeString(512, 10515, 10); }
        public static string LoadString513() { return CachedStrings[513] ?? DecodeString(513, 10525, 10); }
        public static string LoadString514() { return CachedStrings[514] ?? DecodeString(514, 10535, 10); }
        public static string LoadString515() { return CachedStrings[515] ?? DecodeString(515, 10545, 28); }
        public static string LoadString516() { return CachedStrings[516] ?? DecodeString(516, 10573, 28); }
        public static string LoadString517() { return CachedStrings[517] ?? DecodeString(517, 10601, 40); }
        public static string LoadString518() { return CachedStrings[518] ?? DecodeString(518, 10641, 50); }
        public static string LoadString519() { return CachedStrings[519] ?? DecodeString(519, 10691, 36); }
        public static string LoadString520() { return CachedStrings[520] ?? DecodeString(520, 10727, 34); }
        public static string LoadString521() { return CachedStrings[521] ?? DecodeString(521, 10761, 30); }
        public static string LoadString522() { return CachedStrings[522] ?? DecodeString(522, 10791, 2); }
        public static string LoadString523() { return CachedStrings[523] ?? DecodeString(523, 10793, 2); }
        public static string LoadString524() { return CachedStrings[524] ?? DecodeString(524, 10795, 42); }
        public static string LoadString525() { return CachedStrings[525] ?? DecodeString(525, 10837, 40); }
        public static string LoadString526() { return CachedStrings[526] ?? DecodeString(526, 10877, 34); }
        public static string LoadString527() { return CachedStrings[527] ?? DecodeString(527, 10911, 36); }
        public static string LoadString528() { return CachedStrings[528] ?? DecodeString(528, 10947, 27); }
        public static string LoadString529() { return CachedStrings[529] ?? DecodeString(529, 10974, 11); }
        public static string LoadString530() { return CachedStrings[530] ?? DecodeString(530, 10985, 31); }
        public static string LoadString531() { return CachedStrings[531] ?? DecodeString(531, 11016, 36); }
        /// <summary>
        /// The last entry, index 532, uses the highest cache slot. It reads 3 bytes at 11052, up to
        /// position 11054. A new entry would have to start at 11052 + 3 = 11055, use index 533, add
        /// a cache slot, and append its bytes in the same encoded form.
        /// </summary>
        public static string LoadString532() { return CachedStrings[532] ?? DecodeString(532, 11052, 3); }

        /// <summary>
        /// Runs once, before the first access to any static member of the class. Every LoadString
        /// call therefore sees a fully restored buffer and an allocated cache. If this constructor
        /// throws, the type becomes unusable and each later access throws
        /// TypeInitializationException.
        /// </summary>
        static StringTable()
        {
            // Allocates one slot for each index 0 to 532. A new array's slots all start as null,
            // so every entry begins in the not-yet-decoded state that the ?? checks test for.
            CachedStrings = new string[533];
            // The literal holds each byte in masked form. The loop below must run over it before
            // DecodeString reads anything, or the slices would decode as meaningless text. Any
            // bytes added here must be stored already masked with their own position, in the same
            // way the loop removes the mask.
            EncodedBytes = new byte[] {
                134, 139, 237, 199, 205, 206, 223, 216, 206, 194, 212, 196, 194, 135, 225, 221, 217, 222, 200, 205, 215, 208, 210, 135, 146, 242, 222, 145, 195, 217, 209, 205, 250, 238, 235, 253, 235, 235, 172, 238, 238, 236, 238, 228, 166, 226, 252, 230, 255, 235, 236, 240, 241, 241, 188, 242, 241, 240, 229, 227, 228, 242, 240, 187, 202, 203, 156, 144, 158, 138, 214, 205, 146, 181, 129, 141, 147, 130, 222, 197, 218, 211, 188, 189, 208, 178, 177, 211, 171, 170, 169, 168, 223, 154, 145, 150, 162, 170, 166, 160, 189, 162, 246, 237, 178, 147, 161, 179, 167, 170, 161, 177, 191, 169, 226, 249, 171, 179, 140, 188, 160, 178, 189, 180, 162, 178, 166, 153, 79, 69, 18, 9, 17, 16, 68, 76, 81, 75, 97, 77, 65, 29, 4, 72, 93, 93, 2, 25, 77, 80, 73, 79, 81, 86, 10, 17, 70, 100, 91, 64, 120, 104, 109, 77, 111, 123, 109, 55, 34, 115, 83, 110, 115, 117, 103, 96, 94, 122, 108, 120, 82, 122, 114, 39, 50, 123, 113, 98, 126, 86, 120, 114, 80, 75, 88, 17, 3, 8, 10, 87, 66, 83, 24, 18, 42, 2, 10, 95, 90, 8, 20, 22, 10, 54, 56, 71, 82, 0, 4, 16, 2, 18, 78, 85, 44, 39, 41, 46, 61, 117, 108, 56, 46, 7, 37, 55, 47, 36, 33, 0, 40, 41, 55, 43, 100, 127, 47, 49, 61, 39, 20, 52, 37, 52, 38, 60,
                218, 223, 193, 198, 192, 149, 140, 192, 195, 205, 213, 199, 199, 196, 208, 208, 200, 222, 202, 240, 250, 133, 156, 213, 211, 193, 212, 198, 215, 197, 209, 227, 239, 249, 251, 224, 225, 225, 182, 173, 228, 234, 242, 236, 241, 230, 246, 224, 204, 254, 234, 234, 247, 240, 242, 167, 178, 255, 241, 243, 243, 251, 174, 181, 135, 132, 140, 140, 130, 213, 204, 158, 135, 145, 137, 128, 138, 169, 145, 136, 152, 158, 138, 195, 222, 138, 144, 176, 147, 139, 163, 148, 133, 132, 157, 154, 164, 136, 167, 188, 160, 187, 246, 237, 129, 136, 159, 148, 136, 134, 146, 132, 147, 151, 153, 155, 146, 154, 131, 148, 156, 149, 159, 131, 155, 150, 128, 156, 101, 101, 107, 98, 113, 106, 106, 107, 103, 96, 116, 104, 112, 98, 104, 124, 101, 114, 118, 127, 119, 113, 117, 105, 119, 70, 92, 98, 83, 68, 71, 92, 101, 101, 75, 102, 123, 97, 120, 55, 34, 118, 108, 76, 103, 127, 86, 114, 73, 126, 107, 106, 119, 112, 114, 94, 125, 102, 126, 101, 44, 55, 97, 121, 56, 28, 59, 12, 29, 28, 5, 2, 12, 32, 15, 20, 8, 19, 94, 69, 15, 23, 53, 24, 6, 47, 21, 19, 62, 22, 30, 75, 86, 2, 24, 56, 35, 37, 24, 32, 32, 3, 41, 35, 120, 99, 53, 45, 18, 40, 48, 36, 54, 11, 45, 59, 50, 54, 63, 16, 55, 62, 63, 35, 47, 109, 116, 32,
                198, 237, 218, 204, 203, 255, 217, 207, 206, 202, 195, 236, 195, 202, 203, 215, 195, 129, 152, 204, 210, 235, 211, 201, 211, 223, 224, 195, 223, 193, 213, 193, 239, 198, 237, 228, 225, 253, 245, 183, 162, 246, 236, 199, 244, 226, 225, 213, 232, 242, 238, 248, 234, 250, 209, 248, 255, 252, 226, 232, 172, 183, 225, 225, 137, 191, 129, 132, 139, 213, 204, 221, 161, 168, 166, 190, 178, 168, 175, 160, 180, 164, 168, 171, 187, 172, 185, 179, 166, 211, 140, 209, 181, 188, 178, 170, 130, 156, 151, 154, 130, 128, 152, 142, 137, 133, 159, 147, 136, 128, 135, 142, 156, 132, 143, 139, 151, 139, 153, 130, 130, 129, 159, 133, 147, 148, 128, 144, 110, 104, 99, 111, 113, 99, 99, 106, 107, 109, 127, 115, 99, 118, 113, 108, 104, 126, 124, 122, 117, 121, 99, 104, 97, 118, 98, 110, 102, 126, 122, 106, 67, 69, 65, 93, 71, 78, 64, 68, 88, 70, 68, 66, 77, 65, 91, 87, 95, 72, 76, 86, 76, 90, 67, 86, 87, 74, 79, 95, 89, 67, 75, 91, 47, 46, 44, 44, 42, 44, 39, 43, 61, 32, 44, 46, 37, 44, 59, 42, 52, 36, 44, 54, 53, 58, 50, 62, 57, 53, 47, 33, 36, 56, 32, 48, 9, 31, 13, 13, 17, 14, 25, 25, 10, 6, 14, 21, 15, 4, 5, 17, 19, 20, 22, 6, 14, 30, 8, 21, 17, 24, 22, 14, 18, 2, 21, 25,
                245, 232, 250, 240, 254, 251, 227, 242, 237, 243, 229, 243, 231, 243, 237, 234, 244, 232, 251, 242, 248, 224, 232, 242, 249, 246, 254, 238, 255, 249, 253, 225, 195, 202, 196, 192, 212, 202, 200, 206, 201, 197, 223, 210, 195, 196, 203, 203, 222, 218, 202, 192, 193, 222, 201, 201, 218, 214, 222, 197, 223, 212, 213, 193, 163, 164, 166, 170, 165, 169, 179, 184, 177, 166, 178, 190, 182, 174, 170, 186, 185, 180, 173, 183, 170, 160, 176, 178, 165, 176, 187, 183, 169, 162, 167, 176, 152, 148, 152, 128, 128, 144, 138, 132, 140, 130, 140, 158, 146, 149, 157, 134, 145, 157, 135, 140, 141, 154, 142, 130, 130, 154, 158, 142, 154, 152, 151, 158, 111, 111, 107, 98, 104, 112, 121, 126, 103, 113, 127, 113, 111, 105, 123, 113, 117, 100, 122, 124, 97, 124, 116, 124, 124, 116, 117, 117, 117, 124, 114, 106, 89, 68, 87, 89, 71, 65, 83, 78, 77, 86, 78, 85, 89, 75, 75, 82, 89, 80, 94, 70, 77, 80, 67, 77, 91, 93, 79, 87, 95, 89, 85, 89, 53, 63, 58, 48, 45, 36, 42, 50, 48, 52, 63, 50, 35, 52, 55, 44, 53, 53, 59, 50, 56, 32, 47, 56, 32, 58, 49, 61, 41, 36, 49, 38, 25, 2, 7, 7, 13, 4, 31, 18, 16, 12, 31, 17, 19, 5, 8, 12, 25, 4, 11, 28, 13, 12, 21, 18, 28, 16, 27, 2, 9, 5, 27, 10,
                255, 248, 237, 251, 241, 233, 249, 227, 225, 247, 233, 238, 232, 244, 231, 238, 233, 228, 234, 238, 225, 239, 233, 255, 254, 250, 243, 238, 229, 242, 231, 230, 195, 196, 198, 202, 197, 220, 211, 223, 213, 220, 213, 210, 195, 213, 219, 195, 207, 213, 219, 205, 215, 208, 210, 206, 209, 216, 195, 206, 196, 192, 203, 198, 165, 180, 174, 188, 160, 172, 184, 164, 173, 173, 179, 164, 180, 181, 171, 183, 192, 219, 141, 151, 149, 145, 147, 138, 156, 211, 131, 148, 133, 132, 157, 154, 164, 235, 187, 189, 175, 187, 169, 237, 242, 187, 131, 138, 128, 152, 140, 146, 153, 144, 158, 134, 155, 145, 159, 143, 139, 131, 132, 146, 157, 145, 139, 145, 111, 104, 122, 112, 126, 123, 111, 102, 100, 124, 100, 104, 97, 98, 119, 113, 121, 112, 126, 102, 109, 118, 123, 115, 113, 120, 118, 110, 101, 126, 115, 123, 85, 89, 77, 74, 65, 89, 73, 95, 65, 72, 70, 94, 80, 66, 86, 76, 92, 66, 91, 82, 88, 64, 74, 88, 64, 90, 86, 72, 73, 69, 81, 86, 37, 61, 45, 59, 45, 36, 42, 50, 37, 38, 46, 36, 52, 38, 48, 32, 57, 48, 62, 38, 57, 58, 50, 56, 32, 50, 36, 52, 41, 60, 49, 44, 21, 27, 9, 0, 28, 12, 7, 11, 29, 20, 18, 0, 22, 4, 15, 3, 5, 14, 22, 14, 12, 30, 12, 30, 25, 21, 15, 21, 19, 5, 29, 3,
                239, 232, 227, 239, 241, 234, 239, 242, 228, 252, 240, 226, 237, 225, 251, 224, 249, 228, 254, 230, 140, 242, 255, 246, 244, 236, 245, 242, 233, 242, 247, 229, 203, 217, 201, 196, 203, 219, 201, 223, 209, 192, 203, 199, 217, 194, 199, 218, 212, 218, 213, 220, 218, 220, 201, 207, 196, 214, 211, 218, 208, 200, 209, 214, 181, 190, 166, 170, 161, 162, 188, 191, 167, 176, 179, 162, 173, 161, 187, 160, 185, 164, 187, 182, 179, 175, 174, 184, 161, 160, 179, 186, 176, 168, 177, 173, 158, 142, 134, 154, 135, 128, 130, 152, 172, 168, 174, 182, 169, 169, 228, 168, 191, 184, 176, 184, 176, 182, 175, 176, 242, 164, 185, 165, 190, 247, 183, 186, 78, 78, 18, 9, 30, 87, 111, 102, 109, 124, 100, 96, 114, 102, 103, 110, 117, 100, 123, 124, 108, 107, 117, 123, 123, 112, 113, 101, 115, 116, 127, 122, 85, 91, 93, 75, 66, 70, 79, 82, 73, 70, 89, 66, 77, 72, 91, 85, 72, 82, 78, 88, 74, 90, 67, 86, 87, 74, 83, 90, 89, 72, 71, 80, 41, 57, 45, 61, 49, 36, 41, 52, 33, 40, 47, 62, 46, 48, 59, 35, 63, 58, 44, 44, 44, 58, 63, 54, 61, 44, 52, 62, 59, 54, 61, 59, 21, 27, 9, 27, 15, 2, 9, 25, 7, 17, 19, 2, 13, 8, 27, 19, 31, 21, 28, 22, 12, 0, 24, 24, 20, 26, 30, 20, 18, 18, 6, 7,
                229, 249, 146, 137, 219, 193, 199, 195, 205, 212, 206, 129, 197, 203, 197, 214, 201, 239, 193, 201, 219, 159, 203, 212, 198, 219, 144, 210, 217, 211, 209, 143, 170, 187, 240, 202, 197, 194, 211, 223, 209, 194, 223, 209, 205, 196, 215, 218, 209, 222, 193, 198, 206, 222, 213, 207, 205, 212, 213, 223, 213, 220, 217, 202, 184, 184, 169, 182, 190, 164, 175, 190, 161, 168, 173, 190, 180, 180, 165, 186, 195, 204, 193, 207, 189, 180, 177, 162, 160, 160, 177, 174, 174, 168, 193, 197, 243, 136, 131, 132, 145, 130, 136, 255, 157, 145, 147, 128, 153, 151, 143, 134, 137, 152, 147, 148, 129, 146, 152, 232, 141, 129, 131, 144, 137, 135, 159, 150, 121, 104, 99, 100, 113, 124, 100, 108, 19, 124, 114, 114, 103, 120, 116, 110, 121, 104, 123, 114, 115, 96, 110, 116, 98, 118, 125, 117, 7, 5, 12, 106, 88, 88, 73, 86, 94, 68, 79, 94, 65, 72, 77, 94, 84, 78, 84, 64, 87, 95, 41, 47, 46, 64, 78, 78, 83, 76, 64, 90, 85, 68, 87, 94, 39, 52, 59, 33, 47, 93, 89, 91, 61, 49, 51, 32, 57, 55, 47, 38, 41, 56, 51, 52, 33, 44, 52, 60, 65, 75, 68, 46, 36, 36, 53, 42, 26, 0, 11, 26, 13, 4, 1, 18, 17, 11, 1, 116, 119, 117, 27, 23, 9, 26, 7, 9, 21, 28, 15, 30, 25, 30, 15, 3, 5, 22, 11, 5,
                225, 232, 251, 246, 225, 238, 233, 253, 225, 232, 237, 254, 244, 244, 229, 250, 226, 130, 231, 138, 143, 224, 247, 248, 235, 236, 224, 240, 255, 229, 235, 242, 207, 197, 203, 194, 195, 208, 222, 222, 195, 220, 216, 184, 217, 180, 181, 198, 209, 214, 199, 202, 214, 222, 173, 194, 192, 192, 209, 206, 206, 174, 203, 166, 219, 168, 163, 164, 177, 189, 191, 172, 189, 179, 171, 162, 181, 184, 180, 182, 169, 184, 179, 180, 161, 172, 180, 188, 195, 172, 162, 162, 183, 168, 164, 190, 137, 152, 151, 153, 157, 156, 143, 134, 143, 156, 147, 137, 135, 245, 241, 243, 133, 137, 139, 152, 129, 143, 151, 158, 129, 140, 128, 130, 133, 148, 159, 152, 117, 120, 96, 104, 29, 23, 24, 114, 112, 112, 97, 126, 118, 108, 103, 118, 101, 107, 107, 106, 125, 116, 113, 98, 97, 123, 113, 4, 7, 5, 107, 103, 89, 74, 87, 89, 69, 76, 95, 82, 82, 80, 83, 66, 77, 74, 91, 65, 73, 90, 71, 82, 91, 70, 67, 77, 83, 90, 66, 78, 81, 82, 90, 86, 33, 38, 55, 45, 61, 46, 47, 38, 47, 60, 36, 50, 39, 56, 55, 45, 59, 74, 59, 50, 51, 32, 56, 53, 45, 35, 59, 50, 37, 40, 63, 48, 19, 20, 24, 8, 7, 29, 19, 10, 7, 13, 3, 10, 11, 24, 0, 13, 5, 11, 19, 26, 13, 0, 24, 24, 0, 26, 6, 20, 21, 28, 25, 10,
                242, 146, 247, 157, 156, 240, 232, 229, 253, 232, 229, 248, 249, 247, 229, 236, 232, 228, 255, 252, 240, 252, 247, 240, 237, 235, 137, 238, 130, 133, 235, 241, 194, 212, 204, 204, 220, 198, 218, 200, 193, 200, 205, 222, 222, 190, 219, 177, 168, 196, 220, 209, 193, 215, 197, 223, 192, 218, 212, 206, 210, 210, 198, 220, 188, 174, 171, 162, 163, 176, 180, 212, 189, 215, 210, 190, 171, 182, 178, 186, 190, 190, 170, 176, 168, 186, 191, 182, 191, 172, 162, 178, 196, 168, 191, 176, 147, 148, 143, 140, 128, 140, 135, 128, 157, 145, 131, 243, 153, 130, 135, 135, 153, 144, 149, 134, 140, 156, 238, 130, 145, 145, 147, 146, 157, 154, 139, 135, 105, 25, 119, 100, 111, 108, 111, 102, 111, 124, 114, 98, 20, 120, 105, 100, 121, 100, 127, 124, 112, 122, 110, 124, 126, 112, 123, 124, 105, 101, 119, 7, 85, 72, 74, 74, 81, 95, 77, 73, 65, 72, 77, 94, 84, 68, 48, 90, 81, 94, 65, 70, 89, 90, 82, 94, 89, 94, 79, 67, 85, 35, 87, 94, 39, 52, 44, 44, 61, 48, 39, 40, 59, 60, 39, 36, 40, 36, 47, 40, 37, 63, 61, 42, 33, 58, 63, 63, 49, 56, 61, 46, 50, 50, 39, 42, 9, 9, 11, 10, 5, 2, 19, 9, 7, 16, 31, 12, 7, 4, 7, 14, 23, 4, 28, 28, 13, 0, 17, 28, 17, 12, 23, 20, 24, 18, 6, 20,
                230, 232, 227, 228, 241, 235, 233, 254, 253, 224, 226, 226, 249, 247, 229, 225, 249, 240, 245, 230, 250, 250, 239, 226, 253, 245, 242, 135, 130, 244, 255, 248, 213, 207, 205, 218, 209, 192, 202, 207, 186, 192, 203, 204, 217, 195, 193, 214, 197, 216, 222, 219, 168, 171, 223, 214, 223, 204, 212, 212, 197, 200, 215, 211, 168, 211, 171, 162, 163, 176, 168, 168, 177, 209, 191, 170, 163, 190, 187, 162, 191, 181, 187, 178, 179, 160, 184, 184, 161, 192, 175, 186, 179, 174, 171, 178, 143, 133, 139, 130, 131, 144, 136, 136, 145, 240, 159, 132, 133, 133, 135, 142, 151, 132, 156, 156, 141, 236, 131, 158, 144, 144, 147, 154, 155, 136, 144, 144, 121, 24, 119, 100, 111, 108, 111, 102, 111, 124, 100, 100, 117, 20, 123, 104, 123, 120, 103, 126, 123, 113, 121, 111, 115, 127, 115, 122, 123, 104, 112, 112, 89, 56, 87, 74, 76, 76, 83, 93, 67, 71, 67, 74, 75, 88, 71, 65, 87, 93, 71, 82, 91, 70, 67, 90, 87, 93, 83, 90, 91, 72, 87, 81, 39, 45, 55, 44, 45, 45, 47, 38, 47, 60, 35, 37, 43, 33, 59, 38, 56, 56, 59, 50, 51, 32, 63, 57, 63, 53, 47, 60, 55, 52, 55, 62, 7, 20, 11, 13, 3, 9, 19, 0, 3, 0, 31, 6, 3, 9, 1, 23, 27, 23, 27, 18, 19, 0, 31, 25, 31, 21, 15, 18, 20, 20, 11, 5,
                235, 239, 235, 226, 227, 240, 225, 233, 144, 224, 235, 236, 249, 234, 224, 151, 229, 243, 245, 248, 253, 252, 247, 240, 237, 254, 244, 131, 233, 255, 249, 244, 201, 212, 207, 204, 192, 202, 222, 204, 206, 192, 203, 204, 217, 202, 192, 176, 217, 208, 213, 198, 211, 219, 169, 194, 218, 222, 209, 210, 213, 220, 217, 202, 167, 175, 221, 182, 166, 162, 173, 174, 189, 164, 165, 175, 163, 181, 165, 169, 185, 176, 181, 166, 173, 183, 189, 162, 195, 176, 187, 188, 169, 164, 188, 180, 149, 250, 151, 129, 131, 142, 143, 142, 137, 142, 159, 146, 142, 134, 155, 244, 133, 147, 149, 152, 157, 128, 155, 152, 156, 150, 130, 144, 154, 148, 159, 152, 117, 121, 97, 121, 107, 98, 104, 28, 16, 27, 99, 106, 107, 120, 118, 108, 106, 126, 117, 125, 15, 13, 4, 98, 122, 126, 113, 114, 117, 124, 121, 106, 88, 66, 88, 76, 67, 75, 61, 63, 58, 92, 72, 76, 71, 68, 91, 66, 95, 85, 93, 75, 95, 83, 95, 86, 95, 76, 66, 88, 70, 82, 89, 81, 91, 93, 88, 42, 37, 34, 51, 63, 43, 51, 37, 44, 34, 86, 82, 85, 37, 51, 53, 56, 61, 60, 55, 48, 45, 33, 57, 33, 51, 58, 48, 68, 124, 123, 23, 1, 3, 14, 15, 18, 5, 6, 14, 4, 20, 6, 8, 6, 17, 22, 7, 10, 22, 30, 110, 104, 100, 16, 27, 28, 9, 4, 28, 20,
                152, 158, 158, 246, 230, 226, 237, 238, 225, 232, 237, 254, 245, 239, 229, 151, 143, 141, 231, 241, 243, 254, 255, 226, 245, 246, 254, 244, 228, 246, 248, 246, 193, 198, 215, 218, 198, 206, 191, 181, 182, 192, 203, 204, 217, 212, 204, 196, 169, 163, 172, 198, 214, 210, 221, 222, 209, 216, 221, 206, 197, 223, 213, 166, 210, 223, 183, 161, 163, 174, 175, 178, 165, 166, 174, 164, 180, 166, 168, 166, 177, 182, 167, 170, 182, 190, 201, 204, 192, 176, 187, 188, 169, 164, 188, 180, 255, 250, 250, 150, 134, 130, 141, 142, 129, 136, 141, 158, 149, 143, 133, 240, 235, 233, 135, 145, 147, 158, 159, 130, 149, 150, 158, 148, 132, 150, 152, 150, 97, 102, 119, 106, 111, 124, 120, 114, 105, 102, 121, 126, 97, 98, 106, 102, 113, 118, 103, 122, 127, 108, 104, 98, 119, 112, 114, 114, 125, 122, 107, 118, 75, 88, 92, 86, 77, 77, 79, 78, 73, 78, 95, 66, 71, 84, 80, 90, 87, 90, 91, 90, 85, 82, 67, 94, 83, 64, 68, 78, 91, 86, 87, 74, 45, 46, 38, 44, 60, 46, 32, 46, 41, 46, 63, 34, 39, 52, 48, 58, 57, 57, 59, 38, 46, 62, 56, 62, 57, 62, 47, 50, 55, 36, 32, 70, 21, 0, 13, 16, 17, 8, 9, 3, 1, 8, 13, 30, 5, 6, 23, 17, 105, 4, 29, 26, 28, 28, 23, 16, 13, 16, 17, 2, 2, 100, 11, 22,
                232, 232, 235, 226, 227, 240, 239, 236, 241, 247, 147, 254, 235, 230, 231, 230, 241, 246, 231, 250, 255, 236, 232, 142, 237, 254, 241, 242, 233, 240, 241, 251, 207, 217, 201, 197, 205, 196, 193, 210, 193, 194, 211, 213, 181, 216, 199, 199, 217, 196, 200, 216, 218, 220, 215, 208, 205, 208, 209, 194, 194, 162, 203, 222, 175, 178, 183, 174, 171, 161, 175, 166, 175, 188, 163, 160, 181, 179, 213, 215, 194, 164, 179, 188, 167, 160, 187, 184, 188, 176, 187, 188, 169, 180, 181, 166, 158, 254, 151, 140, 141, 141, 143, 134, 143, 156, 131, 128, 149, 147, 245, 247, 226, 132, 157, 154, 156, 156, 151, 144, 141, 144, 145, 130, 130, 226, 139, 150, 104, 104, 107, 98, 99, 112, 111, 108, 113, 119, 17, 19, 30, 120, 103, 103, 121, 120, 115, 116, 97, 124, 125, 110, 102, 6, 111, 124, 119, 116, 119, 126, 71, 84, 75, 72, 93, 91, 61, 63, 58, 92, 77, 64, 69, 68, 79, 72, 69, 88, 89, 74, 74, 42, 67, 80, 83, 80, 79, 86, 83, 89, 81, 71, 43, 39, 43, 34, 35, 48, 47, 44, 49, 55, 81, 83, 94, 56, 41, 36, 57, 36, 63, 60, 48, 58, 46, 60, 62, 48, 59, 60, 41, 52, 53, 38, 30, 126, 23, 10, 12, 12, 19, 29, 3, 7, 3, 10, 11, 24, 7, 4, 9, 15, 105, 107, 102, 0, 31, 31, 17, 12, 0, 16, 18, 20, 31, 24,
                245, 249, 235, 156, 241, 228, 233, 244, 253, 228, 229, 239, 229, 236, 233, 250, 232, 248, 141, 230, 251, 252, 254, 254, 249, 254, 239, 227, 245, 130, 235, 246, 200, 200, 203, 194, 195, 208, 222, 206, 183, 220, 205, 192, 197, 196, 207, 200, 197, 201, 219, 172, 193, 210, 221, 222, 205, 212, 213, 223, 211, 197, 213, 217, 169, 160, 165, 182, 188, 172, 217, 178, 161, 161, 163, 190, 182, 166, 160, 166, 177, 182, 167, 176, 186, 186, 189, 162, 185, 182, 169, 174, 177, 178, 186, 182, 129, 134, 151, 128, 138, 138, 141, 146, 135, 128, 130, 130, 141, 138, 155, 140, 158, 158, 153, 134, 157, 157, 159, 158, 153, 158, 143, 152, 146, 146, 149, 138, 103, 106, 107, 106, 101, 98, 115, 100, 102, 102, 97, 126, 107, 102, 103, 122, 125, 126, 118, 124, 108, 126, 112, 126, 121, 126, 111, 120, 114, 114, 117, 106, 73, 73, 75, 86, 94, 78, 72, 78, 73, 78, 95, 70, 67, 73, 65, 87, 83, 88, 71, 74, 91, 92, 78, 88, 70, 76, 91, 84, 79, 72, 83, 80, 36, 40, 35, 36, 49, 44, 35, 35, 33, 34, 52, 36, 40, 38, 48, 32, 37, 57, 57, 42, 59, 32, 61, 51, 54, 44, 59, 52, 47, 52, 63, 56, 21, 8, 7, 7, 13, 14, 24, 8, 12, 2, 20, 4, 25, 5, 5, 22, 31, 4, 25, 23, 26, 0, 24, 28, 6, 18, 19, 26, 27, 8, 23, 26,
                228, 232, 233, 253, 235, 225, 237, 249, 231, 252, 228, 224, 242, 230, 251, 228, 244, 255, 231, 251, 255, 236, 249, 254, 249, 254, 239, 233, 249, 229, 235, 247, 203, 216, 205, 214, 207, 193, 200, 210, 198, 194, 212, 192, 197, 204, 201, 218, 223, 195, 204, 203, 223, 220, 200, 194, 217, 214, 201, 206, 208, 197, 219, 216, 181, 160, 173, 176, 173, 164, 161, 178, 177, 176, 172, 210, 185, 183, 182, 160, 165, 182, 185, 170, 170, 186, 174, 162, 185, 182, 169, 174, 177, 178, 186, 182, 129, 134, 151, 154, 157, 131, 255, 146, 143, 130, 147, 149, 131, 149, 155, 142, 159, 130, 135, 157, 155, 141, 149, 139, 151, 144, 155, 156, 137, 132, 135, 153, 25, 116, 99, 108, 119, 112, 109, 99, 102, 124, 109, 96, 101, 120, 96, 96, 104, 114, 110, 124, 125, 116, 113, 98, 97, 96, 124, 2, 105, 122, 117, 102, 94, 78, 90, 86, 69, 74, 85, 82, 70, 70, 82, 72, 80, 66, 91, 65, 82, 88, 83, 84, 65, 75, 80, 78, 77, 67, 66, 84, 73, 90, 85, 70, 62, 46, 58, 54, 37, 42, 53, 50, 37, 38, 46, 34, 45, 42, 59, 49, 54, 40, 39, 52, 63, 44, 40, 56, 32, 44, 59, 52, 47, 40, 48, 48, 24, 2, 30, 12, 13, 4, 1, 18, 22, 15, 19, 30, 13, 2, 29, 26, 27, 21, 28, 6, 19, 30, 31, 2, 22, 22, 2, 24, 0, 18, 23, 30,
                231, 244, 252, 229, 253, 240, 225, 236, 241, 247, 229, 243, 249, 236, 225, 252, 229, 255, 253, 235, 247, 233, 249, 226, 246, 251, 243, 250, 251, 232, 224, 249, 217, 212, 216, 219, 200, 204, 199, 192, 221, 208, 211, 205, 181, 216, 201, 193, 175, 196, 213, 216, 221, 220, 215, 208, 205, 192, 195, 221, 165, 200, 199, 221, 171, 218, 183, 164, 175, 172, 175, 166, 175, 188, 173, 165, 211, 184, 175, 160, 163, 164, 188, 188, 172, 182, 170, 188, 166, 186, 191, 191, 181, 188, 185, 170, 135, 143, 250, 150, 133, 138, 149, 146, 134, 134, 146, 136, 144, 134, 144, 140, 149, 149, 155, 146, 147, 128, 143, 149, 147, 226, 143, 154, 147, 142, 139, 145, 111, 121, 97, 127, 111, 123, 101, 98, 108, 96, 107, 108, 121, 116, 108, 100, 8, 14, 14, 102, 117, 122, 101, 98, 118, 118, 98, 120, 96, 118, 96, 124, 69, 69, 75, 66, 67, 80, 95, 69, 67, 48, 56, 53, 89, 76, 65, 92, 69, 95, 93, 75, 87, 73, 93, 73, 91, 92, 94, 82, 93, 90, 75, 70, 34, 42, 93, 88, 92, 48, 39, 40, 59, 60, 36, 36, 52, 46, 50, 36, 46, 50, 55, 55, 61, 52, 49, 34, 34, 49, 53, 46, 59, 51, 70, 42, 14, 14, 27, 22, 13, 13, 15, 14, 9, 14, 31, 17, 4, 2, 27, 8, 30, 110, 7, 29, 27, 12, 3, 30, 16, 16, 19, 26, 27, 8, 4, 23,
                239, 244, 229, 237, 155, 240, 239, 236, 241, 247, 255, 226, 228, 228, 231, 238, 247, 228, 232, 251, 251, 224, 241, 249, 135, 236, 243, 240, 229, 227, 135, 234, 201, 201, 203, 202, 197, 194, 211, 221, 192, 198, 223, 204, 194, 178, 219, 198, 219, 200, 204, 172, 193, 220, 222, 222, 209, 216, 221, 206, 198, 213, 209, 202, 167, 175, 221, 182, 173, 174, 191, 185, 211, 209, 216, 190, 165, 165, 167, 166, 177, 182, 167, 169, 188, 186, 163, 174, 186, 178, 193, 174, 181, 182, 167, 161, 255, 148, 139, 139, 141, 140, 135, 128, 157, 147, 130, 132, 153, 148, 140, 132, 235, 132, 155, 152, 141, 139, 237, 239, 234, 140, 147, 147, 149, 148, 159, 152, 117, 123, 106, 108, 113, 124, 100, 108, 19, 124, 114, 98, 18, 120, 21, 23, 2, 120, 115, 116, 97, 111, 126, 120, 109, 96, 120, 112, 7, 104, 102, 118, 62, 84, 60, 57, 77, 68, 65, 82, 82, 65, 69, 94, 85, 79, 69, 52, 69, 95, 93, 74, 45, 64, 89, 89, 87, 76, 83, 83, 85, 84, 95, 88, 53, 59, 42, 44, 49, 60, 36, 44, 83, 60, 36, 36, 53, 85, 59, 32, 62, 62, 39, 58, 60, 60, 63, 54, 63, 44, 32, 51, 51, 40, 39, 61, 11, 122, 23, 27, 13, 125, 19, 124, 112, 123, 31, 2, 4, 4, 7, 14, 23, 4, 8, 27, 27, 0, 15, 21, 19, 98, 15, 3, 21, 101, 11, 97,
                154, 244, 235, 235, 237, 236, 231, 224, 253, 243, 235, 226, 245, 146, 251, 245, 248, 240, 252, 139, 253, 244, 241, 226, 226, 241, 241, 238, 229, 255, 245, 132, 213, 220, 193, 221, 198, 208, 223, 197, 195, 178, 223, 201, 203, 198, 199, 198, 209, 214, 199, 206, 202, 211, 207, 194, 194, 193, 213, 206, 219, 214, 199, 193, 175, 185, 183, 162, 171, 182, 179, 170, 167, 173, 163, 170, 171, 184, 179, 177, 182, 168, 167, 180, 191, 172, 168, 184, 160, 172, 187, 180, 175, 168, 176, 176, 152, 130, 158, 140, 141, 132, 129, 146, 149, 151, 140, 146, 153, 138, 133, 150, 142, 158, 138, 134, 149, 154, 133, 130, 150, 150, 130, 152, 128, 146, 139, 145, 98, 116, 109, 106, 109, 108, 103, 96, 125, 116, 116, 109, 117, 120, 116, 119, 124, 120, 115, 116, 97, 104, 104, 113, 97, 108, 99, 116, 100, 97, 113, 103, 85, 64, 77, 80, 81, 78, 66, 73, 93, 78, 65, 66, 89, 67, 65, 87, 83, 77, 93, 90, 85, 82, 67, 74, 70, 95, 67, 78, 85, 91, 93, 80, 36, 63, 55, 34, 43, 54, 51, 44, 44, 39, 63, 44, 39, 36, 59, 33, 63, 41, 49, 47, 59, 60, 55, 48, 45, 56, 53, 40, 41, 32, 38, 52, 26, 20, 4, 16, 0, 4, 31, 14, 9, 14, 31, 10, 3, 30, 27, 18, 8, 26, 8, 6, 13, 26, 8, 2, 29, 18, 21, 1, 21, 28, 25, 10,
                233, 230, 251, 246, 253, 230, 235, 238, 233, 238, 255, 242, 237, 238, 244, 239, 251, 248, 243, 230, 245, 250, 229, 226, 245, 246, 254, 242, 253, 250, 235, 230, 193, 194, 216, 195, 207, 204, 199, 210, 199, 192, 194, 183, 178, 196, 207, 200, 197, 200, 211, 208, 206, 213, 221, 222, 217, 204, 211, 211, 213, 161, 160, 214, 161, 166, 183, 186, 165, 166, 188, 167, 163, 160, 171, 190, 169, 161, 166, 211, 206, 184, 179, 180, 161, 172, 183, 180, 162, 185, 177, 178, 189, 168, 183, 179, 136, 253, 252, 138, 133, 130, 147, 158, 137, 138, 144, 139, 135, 132, 143, 154, 153, 157, 154, 234, 236, 156, 151, 144, 141, 128, 155, 152, 134, 157, 149, 150, 97, 116, 107, 111, 108, 30, 26, 110, 105, 110, 127, 114, 109, 110, 116, 111, 123, 120, 115, 102, 125, 121, 126, 5, 113, 120, 125, 110, 101, 124, 125, 101, 64, 74, 75, 66, 81, 88, 94, 76, 82, 64, 75, 76, 89, 84, 79, 76, 74, 81, 89, 90, 85, 64, 76, 79, 91, 69, 81, 69, 83, 72, 67, 71, 43, 59, 43, 34, 35, 48, 63, 38, 43, 51, 42, 32, 37, 44, 59, 55, 63, 55, 57, 32, 38, 60, 55, 48, 45, 56, 53, 48, 41, 60, 49, 44, 21, 27, 9, 0, 28, 16, 11, 8, 12, 0, 11, 12, 25, 12, 1, 4, 5, 16, 29, 0, 1, 27, 25, 15, 27, 5, 21, 18, 29, 26, 11, 19,
                229, 249, 252, 236, 244, 245, 237, 242, 246, 234, 237, 228, 245, 243, 229, 232, 234, 248, 243, 244, 225, 253, 253, 233, 253, 253, 239, 250, 243, 238, 235, 242, 207, 197, 203, 194, 195, 208, 206, 204, 214, 204, 206, 222, 195, 196, 198, 180, 168, 163, 219, 210, 211, 192, 222, 220, 198, 220, 222, 206, 211, 212, 214, 172, 220, 168, 163, 164, 177, 173, 173, 185, 173, 173, 191, 162, 164, 164, 213, 215, 194, 184, 179, 180, 161, 189, 189, 169, 189, 189, 175, 178, 185, 162, 186, 161, 143, 153, 139, 130, 131, 144, 142, 140, 150, 140, 142, 158, 149, 143, 145, 131, 156, 151, 157, 154, 149, 146, 131, 159, 147, 135, 159, 159, 137, 128, 134, 148, 122, 104, 99, 100, 113, 106, 111, 105, 113, 98, 127, 106, 99, 126, 123, 117, 123, 114, 106, 102, 121, 122, 114, 126, 121, 126, 111, 116, 117, 104, 127, 112, 83, 84, 88, 72, 71, 93, 83, 74, 71, 77, 67, 74, 75, 88, 65, 70, 94, 72, 89, 90, 85, 82, 67, 88, 81, 87, 67, 80, 73, 68, 92, 84, 91, 40, 35, 36, 49, 42, 47, 41, 42, 82, 63, 37, 35, 53, 45, 51, 63, 56, 51, 52, 33, 58, 63, 57, 58, 66, 47, 50, 57, 49, 53, 54, 30, 4, 26, 22, 10, 10, 30, 4, 20, 6, 3, 10, 11, 24, 1, 6, 23, 10, 14, 6, 26, 26, 14, 20, 4, 22, 19, 26, 27, 8, 30, 0,
                228, 226, 248, 236, 252, 240, 231, 232, 251, 252, 231, 228, 232, 228, 239, 232, 229, 241, 237, 247, 247, 239, 249, 239, 237, 246, 243, 243, 135, 133, 140, 246, 193, 198, 215, 195, 219, 193, 197, 221, 199, 209, 223, 194, 196, 196, 181, 183, 162, 216, 211, 212, 193, 213, 201, 211, 219, 195, 213, 195, 201, 212, 219, 192, 164, 191, 173, 187, 173, 164, 161, 178, 168, 182, 174, 168, 182, 162, 182, 186, 169, 179, 173, 191, 184, 179, 185, 190, 185, 190, 175, 187, 163, 185, 189, 165, 143, 153, 151, 158, 156, 142, 156, 142, 137, 142, 159, 135, 135, 148, 144, 141, 155, 136, 144, 154, 149, 146, 131, 156, 151, 128, 143, 154, 147, 142, 139, 146, 111, 101, 107, 98, 99, 112, 109, 104, 113, 124, 101, 98, 100, 100, 111, 104, 101, 122, 125, 106, 97, 124, 126, 126, 113, 120, 125, 110, 119, 114, 103, 106, 71, 74, 75, 74, 69, 66, 83, 76, 71, 80, 95, 76, 71, 68, 91, 66, 95, 85, 93, 75, 95, 83, 95, 86, 95, 76, 81, 84, 69, 72, 87, 87, 41, 52, 56, 40, 42, 44, 39, 32, 61, 33, 44, 46, 49, 33, 45, 54, 50, 36, 51, 60, 39, 32, 59, 56, 60, 48, 59, 60, 41, 53, 56, 58, 29, 13, 1, 26, 6, 16, 15, 15, 1, 0, 11, 12, 25, 19, 19, 10, 28, 18, 11, 17, 1, 20, 25, 4, 13, 20, 21, 31, 21, 28, 25, 10,
                254, 252, 231, 239, 231, 252, 228, 242, 225, 225, 227, 226, 237, 234, 251, 225, 255, 232, 231, 252, 253, 253, 227, 248, 252, 240, 226, 232, 230, 227, 235, 241, 203, 223, 201, 202, 197, 194, 211, 201, 199, 208, 223, 194, 196, 196, 219, 192, 212, 216, 202, 192, 206, 203, 195, 217, 211, 199, 209, 210, 221, 218, 203, 209, 175, 184, 219, 182, 171, 172, 174, 178, 167, 173, 163, 179, 191, 183, 176, 186, 190, 186, 172, 184, 189, 180, 177, 162, 182, 182, 163, 194, 169, 180, 182, 182, 149, 142, 134, 138, 156, 150, 156, 153, 157, 135, 129, 149, 135, 132, 143, 136, 133, 154, 157, 138, 129, 154, 159, 159, 141, 150, 158, 146, 132, 142, 132, 129, 117, 111, 105, 125, 111, 108, 103, 96, 125, 98, 101, 114, 121, 100, 102, 102, 101, 126, 118, 122, 108, 102, 108, 105, 109, 119, 113, 101, 119, 116, 127, 120, 85, 79, 91, 72, 81, 95, 77, 95, 67, 78, 69, 85, 67, 85, 91, 66, 95, 85, 91, 82, 83, 64, 88, 85, 77, 67, 91, 82, 69, 72, 68, 84, 56, 42, 37, 44, 58, 42, 62, 50, 37, 38, 46, 34, 45, 42, 59, 61, 67, 36, 76, 75, 33, 59, 52, 34, 34, 50, 34, 48, 59, 50, 32, 48, 24, 20, 15, 12, 0, 12, 7, 0, 29, 21, 5, 15, 2, 8, 22, 26, 30, 30, 30, 16, 16, 26, 24, 125, 7, 61, 53, 39, 51, 57, 116, 61,
                207, 211, 136, 218, 218, 221, 197, 195, 197, 131, 204, 196, 200, 192, 208, 205, 148, 192, 136, 131, 230, 141, 193, 232, 220, 210, 210, 221, 211, 151, 192, 218, 170, 238, 251, 253, 239, 237, 224, 228, 241, 235, 160, 242, 235, 230, 246, 241, 186, 248, 249, 235, 250, 191, 255, 242, 252, 231, 245, 233, 226, 196, 215, 244, 152, 143, 198, 186, 173, 142, 158, 137, 174, 138, 147, 149, 180, 130, 133, 129, 159, 137, 139, 217, 184, 158, 149, 145, 151, 151, 202, 209, 198, 143, 172, 219, 234, 153, 173, 189, 188, 182, 165, 163, 165, 144, 131, 160, 180, 163, 234, 150, 153, 186, 170, 189, 146, 182, 175, 169, 128, 182, 177, 181, 179, 165, 167, 245, 121, 78, 75, 70, 64, 75, 12, 107, 67, 74, 76, 27, 6, 23, 92, 94, 10, 70, 107, 122, 95, 77, 88, 121, 91, 64, 83, 94, 88, 89, 81, 86, 126, 43, 77, 123, 124, 96, 126, 55, 34, 80, 67, 96, 116, 99, 86, 96, 118, 126, 121, 106, 123, 92, 115, 115, 102, 118, 104, 101, 54, 82, 102, 103, 5, 25, 82, 73, 59, 1, 7, 3, 13, 20, 14, 65, 2, 14, 3, 0, 9, 15, 88, 24, 18, 24, 19, 15, 27, 7, 24, 28, 35, 25, 31, 27, 37, 60, 38, 105, 3, 8, 10, 109, 35, 47, 39, 46, 52, 46, 48, 45, 55, 14, 54, 50, 48, 48, 43, 51, 114, 32, 41, 60, 59, 50, 32, 39,
                195, 200, 136, 200, 194, 200, 195, 223, 203, 215, 200, 204, 229, 198, 202, 133, 212, 212, 204, 153, 217, 218, 200, 157, 193, 214, 195, 194, 223, 216, 218, 149, 227, 229, 238, 230, 174, 233, 254, 226, 239, 163, 240, 238, 233, 235, 164, 234, 248, 241, 253, 250, 234, 190, 223, 252, 252, 179, 254, 254, 226, 183, 247, 231, 143, 138, 156, 140, 206, 159, 131, 130, 142, 195, 137, 149, 131, 138, 197, 173, 137, 150, 216, 144, 138, 154, 145, 221, 145, 146, 158, 209, 152, 152, 128, 213, 168, 174, 232, 170, 188, 170, 173, 185, 167, 167, 225, 137, 181, 170, 228, 172, 174, 190, 181, 249, 174, 176, 179, 177, 242, 161, 181, 165, 163, 165, 186, 166, 10, 69, 71, 9, 102, 124, 97, 13, 67, 69, 84, 68, 84, 7, 80, 76, 87, 94, 87, 76, 74, 30, 119, 92, 64, 71, 68, 80, 22, 68, 93, 83, 120, 110, 40, 106, 97, 117, 121, 97, 119, 113, 107, 100, 104, 39, 108, 100, 110, 122, 56, 118, 114, 106, 111, 105, 103, 88, 113, 99, 98, 99, 117, 53, 35, 6, 18, 8, 2, 14, 1, 12, 66, 26, 1, 17, 162, 214, 8, 161, 203, 9, 19, 28, 16, 95, 20, 28, 6, 18, 80, 30, 26, 2, 177, 234, 62, 62, 3, 40, 60, 59, 56, 44, 98, 42, 45, 59, 39, 43, 37, 40, 59, 123, 33, 56, 46, 155, 237, 49, 150, 226, 34, 58, 51, 57, 116, 61,
                203, 223, 201, 137, 193, 195, 217, 222, 214, 214, 227, 192, 200, 201, 203, 209, 154, 220, 221, 205, 158, 204, 217, 216, 214, 147, 214, 195, 217, 218, 148, 230, 231, 234, 250, 253, 205, 238, 254, 233, 184, 208, 237, 224, 244, 243, 199, 228, 232, 255, 184, 234, 251, 250, 248, 189, 193, 246, 227, 226, 255, 248, 250, 181, 131, 152, 200, 160, 128, 153, 141, 129, 139, 135, 218, 193, 180, 130, 139, 149, 159, 149, 145, 151, 153, 223, 175, 152, 129, 128, 153, 158, 152, 164, 153, 148, 184, 191, 139, 168, 188, 171, 236, 190, 167, 166, 164, 225, 149, 162, 183, 182, 179, 180, 182, 249, 183, 172, 252, 147, 167, 191, 188, 253, 246, 152, 164, 176, 68, 66, 70, 78, 14, 124, 73, 94, 81, 74, 79, 79, 117, 74, 69, 87, 78, 120, 89, 75, 90, 31, 111, 88, 65, 64, 89, 94, 88, 23, 93, 70, 42, 100, 120, 108, 96, 106, 104, 72, 112, 113, 111, 115, 38, 80, 108, 108, 118, 126, 56, 94, 123, 107, 104, 116, 124, 116, 48, 66, 123, 118, 102, 97, 41, 10, 26, 13, 78, 60, 9, 8, 6, 89, 33, 53, 52, 93, 68, 69, 24, 2, 12, 28, 13, 60, 29, 19, 82, 29, 31, 5, 86, 20, 6, 16, 43, 63, 45, 105, 45, 46, 62, 41, 98, 55, 37, 44, 54, 43, 37, 49, 63, 58, 51, 48, 45, 47, 109, 108, 19, 24, 25, 2, 34, 52, 63, 62,
                218, 154, 153, 232, 229, 230, 255, 242, 233, 232, 195, 204, 214, 150, 149, 230, 251, 233, 252, 246, 237, 218, 232, 237, 249, 240, 227, 128, 135, 246, 248, 244, 206, 207, 193, 199, 234, 228, 239, 230, 176, 179, 177, 197, 199, 211, 197, 206, 223, 194, 255, 250, 242, 246, 254, 218, 215, 222, 192, 221, 195, 196, 231, 229, 135, 155, 217, 216, 221, 221, 167, 168, 187, 160, 175, 179, 182, 132, 143, 139, 156, 154, 139, 141, 211, 201, 200, 158, 153, 157, 150, 144, 133, 131, 186, 182, 131, 155, 128, 140, 156, 174, 169, 185, 178, 168, 179, 178, 247, 148, 133, 131, 159, 136, 145, 158, 144, 175, 183, 190, 161, 226, 225, 162, 176, 165, 135, 144, 108, 98, 122, 102, 122, 77, 92, 31, 18, 18, 87, 18, 20, 111, 119, 104, 123, 126, 104, 114, 123, 102, 108, 120, 96, 80, 67, 3, 105, 71, 95, 86, 121, 58, 57, 92, 90, 70, 65, 76, 65, 76, 115, 104, 99, 100, 101, 117, 43, 42, 76, 82, 95, 77, 72, 116, 123, 119, 96, 32, 39, 89, 113, 97, 71, 34, 44, 10, 28, 22, 28, 25, 13, 8, 9, 50, 39, 33, 33, 43, 63, 47, 28, 16, 12, 30, 23, 13, 67, 66, 93, 66, 68, 19, 29, 7, 43, 32, 56, 120, 127, 98, 122, 121, 6, 42, 18, 0, 13, 24, 12, 22, 23, 14, 22, 18, 16, 16, 11, 19, 33, 60, 54, 37, 62, 36, 57, 103,
                217, 196, 206, 221, 198, 220, 193, 159, 143, 219, 150, 149, 233, 247, 225, 235, 254, 245, 235, 234, 241, 249, 232, 245, 225, 254, 192, 195, 217, 212, 198, 204, 250, 255, 231, 226, 231, 223, 222, 194, 193, 198, 206, 207, 195, 207, 215, 200, 214, 242, 235, 248, 240, 236, 188, 246, 253, 253, 228, 227, 249, 251, 225, 181, 136, 138, 155, 136, 156, 134, 159, 132, 152, 205, 192, 162, 135, 149, 128, 177, 131, 139, 157, 195, 222, 170, 146, 150, 156, 156, 135, 159, 214, 182, 132, 133, 166, 162, 171, 168, 186, 166, 163, 163, 226, 165, 175, 179, 230, 147, 136, 147, 250, 189, 183, 171, 179, 190, 168, 158, 153, 129, 143, 132, 133, 146, 134, 138, 100, 100, 124, 118, 98, 96, 107, 106, 103, 103, 127, 104, 104, 100, 69, 87, 94, 111, 65, 73, 91, 31, 85, 78, 18, 93, 69, 93, 90, 25, 20, 80, 114, 98, 123, 125, 125, 47, 101, 99, 34, 96, 97, 115, 98, 41, 36, 100, 118, 124, 119, 107, 119, 107, 116, 112, 50, 122, 99, 49, 120, 120, 96, 53, 25, 30, 24, 25, 1, 29, 24, 8, 6, 77, 64, 0, 10, 0, 11, 23, 19, 15, 16, 20, 94, 22, 15, 93, 7, 29, 27, 31, 25, 0, 26, 91, 106, 37, 41, 36, 43, 43, 108, 38, 39, 58, 96, 37, 41, 34, 55, 101, 52, 52, 44, 121, 59, 39, 53, 46, 38, 115, 57, 63, 118, 52, 53, 39,
                206, 133, 230, 198, 142, 204, 205, 223, 198, 131, 208, 211, 195, 212, 193, 203, 206, 155, 130, 153, 237, 211, 211, 201, 146, 248, 209, 195, 194, 151, 192, 212, 225, 226, 228, 224, 174, 224, 231, 248, 251, 246, 227, 244, 166, 229, 241, 233, 239, 245, 249, 244, 255, 251, 245, 179, 223, 246, 243, 249, 247, 249, 253, 230, 135, 203, 129, 154, 206, 129, 131, 153, 194, 144, 149, 145, 150, 136, 150, 145, 159, 159, 214, 176, 173, 176, 197, 202, 203, 197, 162, 162, 183, 167, 167, 166, 153, 170, 172, 172, 173, 170, 236, 159, 145, 130, 144, 146, 149, 151, 165, 183, 187, 182, 171, 249, 170, 182, 172, 180, 242, 183, 181, 162, 162, 178, 191, 185, 79, 69, 69, 76, 69, 91, 73, 73, 75, 81, 114, 114, 103, 98, 103, 97, 105, 122, 121, 85, 89, 80, 78, 84, 70, 91, 93, 17, 95, 68, 20, 91, 101, 127, 40, 122, 123, 127, 124, 98, 112, 119, 101, 101, 40, 76, 97, 124, 78, 126, 117, 105, 114, 126, 104, 120, 50, 91, 113, 98, 54, 89, 123, 53, 44, 4, 26, 4, 15, 27, 45, 57, 54, 49, 41, 35, 51, 51, 33, 69, 57, 52, 45, 53, 58, 95, 50, 50, 38, 83, 50, 52, 86, 63, 53, 59, 14, 7, 13, 13, 110, 31, 30, 2, 18, 6, 18, 13, 31, 28, 100, 6, 59, 41, 60, 121, 42, 38, 44, 56, 104, 115, 90, 61, 63, 53, 116, 111,
                138, 135, 136, 197, 199, 205, 159, 159, 130, 153, 128, 141, 134, 203, 205, 199, 140, 143, 152, 131, 158, 159, 156, 220, 198, 193, 144, 139, 150, 234, 190, 246, 235, 229, 168, 231, 225, 251, 172, 235, 235, 237, 228, 161, 245, 234, 229, 247, 238, 248, 249, 235, 250, 191, 255, 242, 252, 245, 249, 246, 182, 248, 250, 181, 152, 158, 134, 201, 158, 142, 152, 133, 195, 160, 129, 143, 198, 137, 139, 145, 218, 139, 153, 139, 141, 154, 220, 142, 159, 146, 130, 133, 149, 150, 134, 145, 234, 168, 167, 167, 168, 166, 171, 236, 177, 174, 161, 179, 178, 164, 165, 183, 190, 246, 187, 182, 176, 185, 181, 186, 252, 171, 189, 189, 181, 182, 166, 177, 7, 95, 81, 89, 75, 67, 69, 79, 67, 87, 82, 79, 71, 74, 65, 68, 72, 88, 80, 79, 95, 83, 73, 88, 1, 1, 6, 5, 66, 69, 26, 82, 101, 125, 38, 125, 123, 109, 101, 121, 99, 104, 46, 116, 99, 108, 101, 96, 52, 126, 107, 96, 127, 49, 125, 109, 123, 61, 99, 124, 119, 101, 96, 118, 11, 25, 12, 71, 62, 29, 3, 29, 7, 17, 20, 8, 3, 20, 74, 55, 31, 8, 23, 12, 12, 28, 25, 52, 60, 48, 63, 35, 36, 50, 55, 33, 21, 27, 1, 7, 17, 9, 5, 3, 3, 15, 31, 21, 20, 30, 13, 11, 25, 20, 10, 11, 27, 28, 8, 2, 2, 26, 30, 1, 31, 25, 11, 25,
                229, 232, 227, 236, 234, 252, 217, 221, 210, 204, 210, 213, 229, 203, 197, 214, 201, 144, 235, 220, 202, 236, 201, 205, 194, 220, 194, 197, 245, 216, 193, 217, 238, 171, 230, 230, 250, 175, 254, 232, 227, 231, 160, 241, 244, 232, 244, 224, 232, 239, 241, 252, 237, 191, 250, 242, 224, 179, 245, 227, 228, 248, 230, 181, 137, 132, 140, 140, 206, 129, 141, 128, 135, 144, 218, 193, 202, 199, 144, 156, 138, 158, 194, 217, 206, 135, 191, 146, 135, 159, 148, 209, 152, 152, 128, 213, 184, 174, 169, 173, 238, 164, 169, 180, 248, 184, 240, 188, 230, 231, 144, 170, 177, 190, 182, 144, 176, 185, 179, 253, 179, 191, 20, 96, 184, 182, 185, 180, 78, 239, 153, 98, 75, 86, 12, 65, 71, 77, 71, 85, 78, 29, 8, 5, 87, 78, 75, 77, 30, 93, 89, 29, 95, 70, 92, 69, 95, 71, 88, 80, 42, 100, 110, 41, 63, 61, 52, 88, 108, 104, 111, 118, 104, 39, 101, 105, 125, 116, 106, 112, 106, 119, 113, 88, 96, 97, 127, 99, 54, 126, 122, 53, 14, 2, 15, 12, 29, 27, 76, 14, 3, 15, 3, 20, 10, 6, 16, 12, 21, 21, 89, 42, 19, 30, 14, 9, 17, 18, 2, 21, 86, 19, 27, 16, 57, 107, 6, 6, 26, 111, 63, 56, 50, 51, 47, 51, 50, 103, 22, 22, 27, 11, 11, 10, 126, 30, 48, 58, 61, 33, 57, 37, 62, 58, 116, 116,
                249, 198, 201, 219, 218, 204, 205, 223, 198, 131, 196, 206, 195, 212, 132, 235, 245, 239, 152, 202, 203, 207, 204, 210, 192, 199, 144, 213, 223, 208, 209, 198, 254, 171, 233, 229, 233, 224, 254, 228, 246, 235, 237, 187, 166, 167, 229, 233, 253, 244, 234, 240, 234, 247, 241, 189, 251, 224, 176, 255, 249, 227, 180, 230, 159, 155, 152, 134, 156, 155, 137, 137, 166, 134, 147, 149, 131, 140, 136, 128, 148, 150, 157, 128, 155, 145, 220, 176, 151, 152, 145, 159, 159, 141, 153, 148, 234, 230, 246, 233, 167, 162, 182, 172, 174, 162, 173, 160, 230, 166, 168, 162, 181, 169, 177, 173, 179, 190, 175, 180, 232, 129, 131, 144, 134, 132, 135, 145, 79, 88, 92, 76, 69, 67, 73, 67, 79, 70, 89, 68, 72, 7, 77, 72, 64, 90, 84, 88, 83, 94, 28, 92, 94, 84, 95, 67, 95, 67, 89, 84, 121, 98, 50, 91, 93, 78, 92, 94, 81, 86, 110, 106, 104, 104, 115, 107, 58, 95, 113, 126, 123, 108, 104, 92, 126, 116, 42, 49, 67, 121, 95, 123, 5, 28, 6, 73, 42, 6, 11, 8, 17, 23, 64, 32, 10, 0, 11, 23, 19, 15, 16, 20, 94, 42, 18, 54, 28, 28, 7, 31, 86, 19, 29, 18, 47, 56, 60, 105, 47, 35, 43, 34, 48, 42, 52, 41, 43, 19, 15, 4, 8, 15, 120, 48, 61, 54, 50, 125, 53, 54, 36, 18, 51, 37, 32, 6,
                207, 217, 193, 200, 194, 225, 217, 192, 192, 198, 210, 245, 195, 202, 212, 201, 219, 207, 221, 202, 150, 150, 156, 206, 215, 193, 217, 208, 218, 151, 215, 218, 228, 253, 237, 251, 253, 230, 227, 227, 162, 243, 242, 238, 228, 235, 225, 232, 215, 254, 236, 246, 250, 254, 188, 235, 247, 225, 249, 253, 243, 249, 180, 250, 144, 142, 132, 201, 143, 129, 141, 133, 150, 130, 146, 193, 180, 148, 133, 181, 136, 146, 142, 152, 138, 154, 191, 143, 134, 184, 149, 136, 214, 131, 157, 133, 163, 165, 172, 172, 238, 171, 169, 170, 171, 175, 225, 237, 230, 147, 173, 181, 179, 225, 248, 249, 254, 182, 175, 180, 191, 191, 185, 241, 183, 185, 181, 189, 94, 74, 90, 9, 69, 78, 94, 89, 86, 66, 0, 88, 73, 76, 10, 106, 81, 78, 86, 88, 80, 31, 121, 126, 109, 99, 113, 99, 119, 122, 103, 21, 110, 110, 111, 108, 124, 102, 44, 105, 103, 96, 111, 101, 99, 39, 97, 97, 115, 119, 113, 107, 117, 122, 114, 61, 122, 114, 100, 112, 54, 120, 120, 96, 25, 31, 29, 48, 15, 3, 2, 169, 211, 25, 3, 0, 70, 41, 37, 40, 63, 63, 59, 44, 44, 41, 57, 93, 4, 22, 80, 52, 53, 39, 53, 39, 11, 6, 13, 29, 11, 29, 31, 109, 38, 38, 51, 53, 35, 44, 40, 32, 52, 54, 61, 50, 42, 58, 56, 52, 32, 125, 126, 1, 35, 53, 56, 60,
                201, 139, 227, 204, 215, 143, 197, 195, 130, 204, 203, 212, 200, 198, 202, 133, 223, 213, 219, 214, 218, 218, 216, 157, 194, 220, 217, 223, 194, 151, 208, 208, 237, 238, 250, 224, 174, 235, 233, 238, 237, 231, 229, 161, 227, 227, 237, 233, 243, 233, 243, 252, 240, 191, 244, 252, 230, 242, 176, 254, 250, 226, 231, 225, 159, 162, 172, 201, 134, 138, 159, 140, 146, 143, 129, 140, 135, 148, 141, 197, 147, 152, 145, 151, 222, 143, 147, 148, 156, 135, 208, 149, 147, 148, 155, 145, 175, 235, 173, 173, 167, 163, 165, 191, 169, 166, 174, 225, 174, 166, 176, 164, 250, 180, 180, 172, 173, 171, 169, 139, 183, 161, 185, 189, 179, 185, 244, 166, 79, 89, 65, 9, 64, 90, 65, 76, 80, 66, 83, 72, 72, 70, 4, 86, 91, 83, 81, 73, 30, 76, 89, 79, 70, 90, 86, 88, 93, 86, 77, 89, 107, 43, 105, 112, 96, 102, 44, 68, 70, 35, 121, 100, 38, 116, 101, 109, 115, 107, 56, 118, 100, 122, 112, 61, 115, 125, 113, 121, 98, 118, 102, 53, 1, 10, 26, 29, 26, 14, 76, 15, 23, 15, 21, 15, 7, 10, 5, 1, 19, 85, 46, 28, 12, 22, 16, 24, 28, 83, 3, 20, 4, 30, 84, 27, 63, 38, 41, 59, 47, 35, 37, 109, 49, 38, 50, 53, 47, 33, 45, 46, 59, 123, 51, 56, 44, 43, 40, 60, 114, 49, 37, 61, 35, 57, 53, 56,
                203, 207, 193, 135, 142, 198, 223, 196, 207, 207, 201, 129, 200, 194, 215, 203, 223, 155, 211, 216, 204, 203, 200, 220, 146, 209, 197, 221, 195, 217, 213, 216, 235, 239, 225, 167, 197, 238, 254, 249, 246, 226, 160, 227, 243, 167, 247, 224, 232, 242, 184, 247, 235, 242, 253, 239, 243, 255, 249, 177, 229, 242, 230, 225, 131, 141, 129, 130, 143, 207, 142, 152, 142, 150, 142, 128, 139, 134, 128, 140, 218, 146, 139, 144, 147, 147, 149, 221, 147, 157, 145, 153, 130, 150, 134, 213, 161, 170, 186, 189, 186, 174, 236, 180, 173, 168, 150, 164, 180, 174, 168, 160, 180, 251, 183, 163, 187, 179, 252, 188, 188, 178, 184, 165, 183, 165, 244, 161, 67, 91, 65, 9, 74, 74, 95, 89, 71, 72, 76, 68, 72, 74, 77, 92, 85, 73, 109, 87, 77, 74, 76, 77, 93, 65, 68, 84, 82, 23, 85, 89, 109, 100, 122, 96, 122, 103, 97, 55, 34, 70, 120, 113, 99, 100, 112, 96, 126, 59, 104, 108, 124, 115, 117, 126, 50, 120, 117, 104, 54, 99, 109, 101, 15, 75, 1, 26, 78, 42, 47, 61, 23, 1, 12, 8, 5, 44, 1, 28, 90, 25, 13, 13, 94, 11, 20, 24, 82, 18, 19, 5, 3, 22, 24, 85, 37, 37, 45, 105, 39, 60, 108, 71, 7, 59, 48, 36, 37, 51, 33, 33, 122, 43, 42, 48, 40, 62, 40, 56, 114, 56, 53, 40, 118, 35, 45, 37,
                207, 139, 193, 218, 142, 234, 239, 253, 208, 202, 214, 192, 210, 194, 239, 192, 195, 155, 218, 204, 202, 159, 200, 213, 215, 147, 209, 210, 194, 194, 213, 217, 170, 228, 230, 236, 174, 230, 255, 173, 210, 200, 195, 210, 183, 182, 205, 246, 246, 254, 245, 245, 251, 237, 178, 238, 247, 231, 211, 254, 248, 227, 245, 252, 132, 142, 154, 201, 131, 138, 152, 130, 134, 150, 192, 136, 139, 151, 136, 128, 151, 158, 150, 141, 222, 154, 152, 148, 158, 158, 149, 149, 159, 167, 191, 182, 153, 250, 249, 128, 189, 163, 169, 160, 174, 166, 178, 239, 175, 170, 180, 170, 168, 175, 155, 188, 172, 171, 181, 187, 187, 176, 177, 165, 179, 150, 186, 177, 97, 78, 81, 126, 71, 91, 68, 110, 113, 115, 0, 76, 67, 83, 75, 65, 79, 27, 81, 84, 78, 83, 89, 80, 87, 93, 68, 17, 83, 83, 93, 89, 103, 110, 108, 96, 94, 68, 79, 94, 51, 50, 73, 114, 106, 98, 105, 105, 127, 105, 54, 122, 118, 126, 114, 122, 119, 67, 69, 90, 54, 122, 113, 97, 5, 15, 29, 73, 7, 2, 28, 1, 7, 14, 5, 15, 18, 71, 1, 1, 19, 23, 21, 28, 26, 22, 44, 54, 49, 32, 65, 64, 63, 4, 24, 16, 39, 39, 45, 59, 96, 58, 34, 15, 46, 44, 35, 42, 22, 14, 10, 101, 55, 62, 44, 54, 58, 42, 124, 52, 63, 35, 60, 52, 59, 50, 58, 33,
                138, 206, 204, 192, 194, 194, 201, 201, 203, 230, 242, 243, 233, 245, 132, 234, 202, 222, 202, 216, 202, 214, 211, 211, 136, 252, 192, 212, 196, 214, 192, 220, 229, 229, 168, 224, 253, 175, 226, 226, 246, 163, 243, 244, 246, 247, 235, 247, 238, 254, 252, 185, 247, 241, 188, 205, 217, 208, 195, 160, 167, 216, 228, 230, 196, 203, 189, 154, 139, 207, 143, 159, 135, 151, 133, 179, 181, 166, 175, 128, 131, 171, 153, 144, 140, 223, 149, 142, 155, 158, 156, 152, 214, 150, 154, 148, 162, 191, 169, 187, 238, 164, 173, 191, 182, 183, 161, 225, 164, 178, 168, 176, 180, 186, 181, 184, 186, 182, 146, 178, 166, 243, 177, 241, 180, 174, 160, 176, 113, 118, 102, 70, 90, 15, 77, 13, 96, 76, 79, 77, 67, 70, 74, 31, 26, 117, 87, 77, 30, 94, 28, 94, 90, 82, 66, 106, 107, 121, 91, 65, 42, 106, 40, 69, 97, 97, 107, 55, 34, 48, 66, 67, 71, 54, 53, 53, 42, 35, 41, 42, 47, 89, 89, 41, 86, 38, 37, 37, 35, 35, 86, 33, 91, 95, 93, 91, 94, 90, 90, 94, 83, 81, 37, 82, 86, 38, 33, 86, 56, 66, 62, 64, 72, 71, 77, 78, 67, 53, 53, 69, 67, 79, 68, 67, 125, 126, 125, 125, 123, 123, 14, 121, 115, 119, 117, 112, 119, 118, 118, 118, 107, 99, 104, 110, 109, 29, 111, 28, 99, 107, 96, 20, 111, 100, 22, 108,
                236, 146, 158, 145, 159, 156, 157, 235, 231, 151, 149, 153, 150, 145, 147, 144, 143, 143, 141, 141, 252, 139, 141, 137, 135, 130, 130, 128, 132, 132, 133, 141, 186, 188, 187, 203, 189, 206, 189, 181, 178, 198, 193, 178, 196, 190, 194, 188, 172, 163, 169, 170, 175, 217, 217, 169, 167, 171, 160, 167, 161, 162, 161, 161, 223, 223, 170, 221, 223, 219, 217, 220, 208, 210, 211, 210, 215, 223, 212, 210, 201, 185, 203, 184, 207, 199, 204, 184, 176, 192, 178, 200, 176, 206, 194, 205, 251, 248, 249, 143, 139, 251, 249, 245, 242, 245, 247, 244, 243, 243, 241, 241, 152, 239, 233, 237, 235, 238, 238, 232, 224, 224, 225, 233, 230, 224, 231, 151, 25, 106, 25, 17, 30, 110, 109, 30, 96, 26, 102, 24, 16, 31, 21, 22, 11, 125, 125, 13, 11, 7, 12, 11, 5, 6, 5, 5, 3, 3, 118, 1, 59, 63, 61, 56, 60, 58, 63, 62, 51, 59, 48, 54, 53, 69, 55, 68, 43, 35, 40, 88, 92, 44, 94, 36, 84, 34, 37, 41, 39, 36, 37, 83, 47, 95, 93, 81, 94, 89, 91, 88, 87, 87, 85, 85, 36, 83, 85, 81, 79, 74, 74, 75, 79, 76, 77, 69, 66, 68, 67, 51, 69, 54, 69, 77, 122, 126, 9, 122, 12, 118, 10, 116, 116, 123, 113, 114, 119, 1, 1, 113, 111, 99, 104, 111, 105, 106, 105, 105, 103, 103, 18, 101, 103, 99, 97, 100,
                152, 153, 153, 154, 159, 151, 156, 154, 145, 225, 147, 224, 151, 159, 148, 225, 131, 136, 250, 128, 248, 142, 143, 133, 131, 128, 129, 247, 243, 131, 129, 141, 186, 189, 191, 188, 187, 187, 185, 185, 192, 183, 177, 181, 179, 182, 182, 183, 171, 168, 169, 161, 174, 168, 175, 223, 161, 210, 161, 169, 166, 162, 215, 166, 168, 210, 174, 216, 221, 215, 221, 222, 211, 165, 165, 213, 211, 223, 212, 211, 205, 206, 205, 205, 203, 203, 190, 201, 195, 199, 197, 192, 196, 193, 197, 198, 251, 243, 248, 254, 253, 141, 255, 140, 243, 251, 240, 240, 133, 244, 134, 252, 156, 234, 237, 225, 239, 236, 237, 155, 151, 231, 229, 233, 230, 225, 227, 224, 31, 31, 29, 29, 108, 27, 29, 25, 23, 18, 18, 23, 23, 20, 21, 29, 10, 12, 11, 123, 13, 126, 13, 5, 2, 2, 113, 2, 116, 14, 114, 12, 60, 51, 57, 58, 63, 73, 73, 57, 55, 59, 48, 55, 49, 50, 49, 49, 47, 47, 90, 45, 47, 43, 41, 44, 32, 37, 33, 34, 39, 47, 36, 34, 89, 41, 91, 40, 95, 87, 92, 84, 91, 80, 34, 88, 32, 94, 82, 93, 75, 72, 73, 63, 59, 75, 73, 69, 66, 69, 69, 68, 66, 67, 71, 71, 122, 121, 120, 120, 124, 124, 125, 14, 114, 116, 115, 7, 112, 117, 117, 125, 106, 99, 105, 105, 107, 29, 111, 110, 16, 106, 22, 104, 96, 111, 101, 102,
                155, 237, 237, 157, 155, 151, 156, 155, 149, 150, 149, 149, 147, 147, 230, 145, 139, 143, 141, 136, 140, 134, 142, 142, 131, 139, 128, 134, 133, 245, 135, 244, 187, 179, 184, 191, 207, 188, 206, 180, 196, 186, 182, 185, 183, 180, 181, 195, 223, 175, 173, 161, 174, 169, 171, 168, 167, 167, 165, 165, 212, 163, 165, 161, 223, 218, 218, 208, 221, 220, 221, 213, 210, 212, 211, 163, 213, 166, 213, 221, 202, 205, 186, 202, 188, 198, 186, 196, 196, 203, 193, 194, 199, 177, 177, 193, 255, 243, 248, 255, 249, 250, 249, 249, 247, 247, 130, 245, 247, 243, 241, 244, 233, 234, 234, 234, 239, 231, 236, 234, 225, 145, 227, 144, 231, 239, 228, 144, 104, 24, 106, 16, 104, 22, 26, 21, 19, 16, 17, 103, 99, 19, 17, 29, 10, 13, 15, 12, 11, 11, 9, 9, 112, 7, 1, 5, 3, 6, 6, 116, 62, 56, 57, 49, 62, 56, 63, 79, 49, 66, 49, 57, 54, 50, 71, 54, 88, 34, 94, 32, 40, 39, 45, 46, 35, 85, 85, 37, 35, 47, 36, 35, 93, 94, 93, 93, 91, 91, 46, 89, 83, 87, 85, 80, 84, 38, 81, 86, 75, 67, 72, 78, 77, 61, 79, 60, 67, 75, 64, 68, 50, 68, 54, 76, 12, 114, 127, 113, 127, 124, 125, 11, 7, 119, 117, 121, 118, 113, 113, 112, 110, 111, 107, 104, 108, 109, 109, 109, 98, 96, 97, 18, 102, 96, 103, 19,
                156, 153, 153, 145, 158, 151, 157, 157, 151, 154, 147, 146, 228, 158, 226, 156, 141, 131, 137, 138, 143, 249, 249, 137, 135, 139, 128, 135, 131, 130, 128, 129, 185, 186, 186, 187, 191, 191, 187, 190, 179, 192, 176, 182, 181, 193, 178, 183, 171, 163, 168, 161, 175, 175, 169, 164, 166, 160, 210, 168, 208, 174, 163, 173, 219, 216, 217, 175, 171, 219, 217, 213, 210, 213, 213, 212, 210, 211, 215, 212, 200, 201, 201, 201, 201, 204, 205, 190, 194, 196, 195, 183, 192, 197, 197, 205, 250, 243, 249, 249, 251, 246, 249, 254, 128, 250, 134, 248, 241, 255, 245, 246, 235, 157, 157, 237, 235, 231, 236, 235, 231, 230, 228, 229, 229, 147, 230, 231, 27, 27, 16, 26, 31, 108, 28, 26, 17, 101, 22, 19, 23, 31, 20, 29, 11, 11, 9, 12, 120, 12, 126, 4, 116, 10, 7, 9, 7, 4, 5, 115, 79, 63, 61, 49, 62, 57, 57, 56, 54, 55, 51, 48, 52, 53, 53, 53, 34, 40, 41, 90, 46, 40, 47, 91, 36, 33, 33, 41, 38, 47, 37, 37, 91, 82, 46, 90, 44, 86, 42, 84, 85, 91, 81, 82, 87, 33, 33, 81, 79, 67, 72, 79, 75, 74, 72, 73, 65, 55, 66, 67, 71, 71, 76, 70, 123, 8, 120, 126, 125, 9, 122, 127, 115, 123, 112, 121, 119, 119, 113, 112, 24, 104, 26, 96, 24, 102, 107, 101, 99, 96, 97, 23, 19, 99, 97, 109,
                154, 157, 157, 156, 154, 155, 159, 232, 150, 145, 145, 145, 158, 148, 149, 230, 138, 140, 139, 255, 136, 141, 141, 133, 130, 139, 129, 129, 131, 129, 240, 134, 200, 178, 206, 176, 184, 183, 189, 190, 179, 197, 197, 181, 179, 191, 180, 179, 175, 174, 172, 173, 173, 219, 175, 175, 163, 163, 168, 162, 167, 212, 164, 162, 217, 173, 222, 219, 223, 215, 220, 213, 211, 211, 213, 212, 164, 212, 166, 220, 188, 194, 206, 193, 207, 204, 205, 187, 183, 199, 197, 201, 198, 193, 193, 192, 254, 255, 251, 141, 252, 253, 253, 253, 250, 240, 241, 130, 246, 240, 247, 131, 236, 233, 233, 225, 238, 231, 237, 237, 231, 230, 145, 226, 148, 238, 146, 236, 29, 19, 25, 26, 31, 105, 105, 25, 23, 27, 16, 23, 19, 18, 16, 17, 9, 10, 10, 11, 15, 15, 4, 14, 3, 112, 0, 6, 5, 113, 2, 7, 59, 51, 56, 49, 63, 63, 57, 52, 64, 48, 66, 56, 64, 62, 51, 61, 43, 40, 41, 95, 91, 43, 41, 37, 34, 37, 37, 36, 34, 35, 39, 32, 89, 89, 90, 81, 92, 92, 93, 46, 82, 84, 83, 39, 80, 85, 85, 93, 74, 67, 73, 73, 75, 74, 79, 69, 66, 69, 71, 68, 67, 67, 65, 65, 8, 127, 121, 125, 123, 97, 98, 99, 108, 112, 113, 121, 118, 112, 119, 7, 105, 26, 105, 97, 110, 103, 108, 107, 103, 102, 100, 101, 101, 121, 122, 123,
                132, 133, 134, 154, 159, 236, 156, 154, 145, 229, 150, 147, 151, 159, 148, 157, 139, 149, 150, 208, 205, 208, 145, 133, 138, 134, 137, 156, 135, 130, 129, 129, 191, 191, 202, 189, 191, 187, 185, 186, 183, 181, 181, 183, 196, 177, 181, 179, 175, 168, 218, 221, 171, 174, 164, 173, 162, 171, 161, 162, 167, 164, 213, 162, 174, 211, 216, 222, 221, 172, 212, 223, 211, 210, 208, 210, 214, 212, 166, 161, 207, 202, 192, 201, 206, 199, 205, 206, 195, 181, 181, 198, 178, 207, 196, 194, 249, 136, 240, 251, 255, 254, 252, 139, 246, 240, 130, 246, 128, 254, 242, 245, 234, 235, 232, 225, 238, 236, 237, 229, 226, 229, 229, 147, 230, 239, 224, 227, 27, 29, 24, 111, 108, 30, 30, 29, 100, 101, 100, 25, 20, 30, 20, 21, 10, 8, 122, 127, 120, 14, 13, 13, 2, 3, 0, 9, 7, 4, 5, 115, 79, 63, 76, 49, 62, 61, 57, 76, 50, 51, 48, 49, 54, 55, 52, 48, 44, 46, 47, 45, 42, 43, 94, 46, 33, 32, 35, 34, 38, 39, 34, 37, 90, 47, 88, 90, 44, 88, 40, 84, 86, 83, 80, 81, 86, 95, 84, 86, 75, 67, 72, 79, 75, 61, 76, 69, 65, 67, 65, 65, 68, 78, 68, 77, 121, 123, 120, 112, 126, 127, 124, 126, 0, 117, 4, 113, 118, 119, 116, 125, 106, 104, 105, 97, 110, 105, 105, 31, 98, 107, 99, 97, 103, 103, 102, 108,
                154, 147, 155, 153, 158, 150, 156, 157, 146, 144, 226, 151, 226, 151, 148, 149, 138, 131, 136, 143, 139, 253, 140, 133, 129, 131, 129, 129, 135, 142, 132, 141, 185, 187, 184, 176, 190, 191, 188, 160, 209, 174, 216, 178, 196, 197, 198, 180, 162, 171, 168, 218, 174, 174, 172, 174, 163, 213, 213, 165, 163, 175, 164, 163, 221, 219, 220, 216, 220, 173, 220, 221, 209, 211, 211, 209, 214, 215, 212, 221, 203, 203, 205, 202, 189, 204, 190, 187, 179, 194, 200, 193, 198, 177, 178, 205, 251, 248, 249, 143, 139, 251, 249, 249, 131, 247, 243, 245, 128, 242, 244, 246, 232, 232, 233, 236, 232, 236, 238, 238, 225, 224, 225, 231, 227, 228, 150, 151, 29, 18, 28, 25, 30, 108, 28, 30, 103, 16, 17, 103, 99, 17, 17, 16, 9, 14, 8, 13, 124, 12, 14, 14, 1, 10, 0, 1, 6, 118, 113, 6, 72, 77, 48, 56, 54, 63, 60, 75, 68, 59, 49, 50, 55, 65, 65, 49, 47, 47, 89, 45, 45, 43, 90, 40, 34, 36, 38, 34, 36, 36, 32, 38, 91, 95, 91, 34, 15, 29, 24, 12, 66, 19, 21, 3, 10, 14, 7, 69, 17, 30, 1, 89, 7, 30, 6, 20, 30, 30, 17, 28, 31, 4, 39, 37, 7, 102, 11, 29, 28, 98, 124, 125, 115, 0, 31, 18, 47, 32, 42, 3, 51, 53, 57, 53, 126, 50, 57, 41, 58, 60, 52, 36, 118, 52, 53, 50,
                216, 194, 196, 200, 195, 206, 200, 196, 227, 230, 243, 129, 237, 194, 221, 133, 233, 210, 194, 220, 158, 220, 221, 211, 146, 209, 213, 145, 135, 129, 152, 149, 184, 191, 164, 169, 189, 189, 172, 239, 251, 247, 229, 242, 199, 194, 215
            };
            // Walks the whole buffer in place, from position 0 to the last index, so every entry's
            // bytes are restored before any LoadString method can run.
            for (int i = 0; i < EncodedBytes.Length; i++)
            {
                // Each byte is XORed with its position i and the constant 170. Casting to byte
                // keeps only the low eight bits, so the mask depends only on i modulo 256. At i =
                // 0 the mask is 170, and at i = 256 it is 170 again, because 256 ^ 170 = 426,
                // whose low byte is 170. At i = 300 the low byte is 44, and 44 ^ 170 = 134. XOR
                // undoes itself, so applying this same step to plain bytes gives the stored form,
                // and applying it twice would give back the masked input.
                EncodedBytes[i] = (byte)(EncodedBytes[i] ^ i ^ 170);
            }
        }
    }
}
