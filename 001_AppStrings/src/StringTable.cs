/*
 * Turns slices of one shared UTF-8 byte array into strings on first use and keeps them for later
 * calls. Each numbered getter passes fixed constants to DecodeString: a slot index, a byte offset
 * and a byte length. The first call decodes that slice and stores the result in CachedStrings at
 * the slot. Later calls find the stored string through the null-coalescing check and return it
 * without touching EncodedData. Both static arrays must be assigned before any getter runs:
 * CachedStrings needs at least 251 slots, and EncodedData needs at least 24,237 bytes, because the
 * slices lie back to back from byte 0 to that end.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace App.Strings {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal partial class StringTable {
		/// <summary>
		/// Holds the source bytes for every entry, read as UTF-8. The getters' slices are
		/// contiguous and do not overlap: each offset equals the previous offset plus the previous
		/// length, so entry 0 covers bytes 0 to 33 and entry 1 starts at 34. If this array is
		/// edited or replaced after some slots are filled, those slots keep the text decoded from
		/// the old bytes.
		/// </summary>
		internal static byte[] EncodedData;
		/// <summary>
		/// Has one slot per getter, indexed by the number in the getter's name; null means the
		/// entry has not been decoded yet. Because the getters only test the slot for null, any
		/// non-null value placed here is returned as is and EncodedData is never read for it.
		/// </summary>
		internal static string[] CachedStrings;
		/// <summary>
		/// Decodes length bytes starting at offset, stores the string at CachedStrings[index] and
		/// returns that same string. It does not check whether the slot is already filled, so a
		/// direct call overwrites whatever the slot held.
		/// </summary>
		private static string DecodeString(int index, int offset, int length) {
			// length counts bytes, not characters. A slice that contains multi-byte sequences
			// yields a shorter string, and a slice cut in the middle of a sequence decodes the
			// broken fragment as the replacement character U+FFFD. If offset plus length runs past
			// the end of the array, GetString throws ArgumentOutOfRangeException and nothing is
			// cached.
			string value = Encoding.UTF8.GetString(EncodedData, offset, length);
			// Storing the string before returning it is what lets later calls skip decoding. If
			// two threads miss the same slot at once, each decodes and writes, and the later write
			// replaces the earlier one. Both strings have the same content as long as EncodedData
			// does not change between the two reads.
			CachedStrings[index] = value;
			return value;
		}

		/// <summary>
		/// Every getter follows this shape: read the slot, and only when it is null call
		/// DecodeString with the entry's constants. Slot 0 decodes bytes 0 to 33, 34 bytes in all.
		/// A zero-length slice would decode to the empty string, which is not null, so it would
		/// also be cached after the first call. Although the getters are public, the internal class
		/// limits them to the same assembly.
		/// </summary>
		public static string GetString0()	{return CachedStrings[0] ?? DecodeString(0, 0, 34);}
		/// <summary>
		/// Offset 34 is entry 0's offset 0 plus its length 34. This entry spans 78 bytes, so entry
		/// 2 begins at 34 + 78 = 112.
		/// </summary>
		public static string GetString1()	{return CachedStrings[1] ?? DecodeString(1, 34, 78);}
		/// <summary>
		/// Changing one entry's length means shifting every later offset by the same amount.
		/// Otherwise neighbouring slices overlap or leave gaps. For example, growing this 12-byte
		/// entry to 14 would make it end at 125 and eat the first byte of entry 3, which starts at
		/// 124.
		/// </summary>
		public static string GetString2()	{return CachedStrings[2] ?? DecodeString(2, 112, 12);}
		public static string GetString3()	{return CachedStrings[3] ?? DecodeString(3, 124, 16);}
		public static string GetString4()	{return CachedStrings[4] ?? DecodeString(4, 140, 47);}
		public static string GetString5()	{return CachedStrings[5] ?? DecodeString(5, 187, 73);}
		public static string GetString6()	{return CachedStrings[6] ?? DecodeString(6, 260, 28);}
		/// <summary>
		/// 288 + 17 = 305 is where entry 8 starts. The slot index, the offset and the number in the
		/// method name must all agree, because the index alone decides which cache slot is filled.
		/// </summary>
		public static string GetString7()	{return CachedStrings[7] ?? DecodeString(7, 288, 17);}
		public static string GetString8()	{return CachedStrings[8] ?? DecodeString(8, 305, 27);}
		public static string GetString9()	{return CachedStrings[9] ?? DecodeString(9, 332, 59);}
		public static string GetString10()	{return CachedStrings[10] ?? DecodeString(10, 391, 60);}
		public static string GetString11()	{return CachedStrings[11] ?? DecodeString(11, 451, 5);}
		public static string GetString12()	{return CachedStrings[12] ?? DecodeString(12, 456, 106);}
		public static string GetString13()	{return CachedStrings[13] ?? DecodeString(13, 562, 33);}
		public static string GetString14()	{return CachedStrings[14] ?? DecodeString(14, 595, 9);}
		public static string GetString15()	{return CachedStrings[15] ?? DecodeString(15, 604, 11);}
		/// <summary>
		/// Lengths vary widely. This entry takes 236 bytes, from 615 to 850, and entry 17 starts at
		/// 851 after only 9 bytes of entry 16's successor gap are skipped by nothing, since none
		/// exists between them.
		/// </summary>
		public static string GetString16()	{return CachedStrings[16] ?? DecodeString(16, 615, 236);}
		public static string GetString17()	{return CachedStrings[17] ?? DecodeString(17, 851, 9);}
		public static string GetString18()	{return CachedStrings[18] ?? DecodeString(18, 860, 11);}
		public static string GetString19()	{return CachedStrings[19] ?? DecodeString(19, 871, 234);}
		public static string GetString20()	{return CachedStrings[20] ?? DecodeString(20, 1105, 9);}
		public static string GetString21()	{return CachedStrings[21] ?? DecodeString(21, 1114, 12);}
		public static string GetString22()	{return CachedStrings[22] ?? DecodeString(22, 1126, 262);}
		public static string GetString23()	{return CachedStrings[23] ?? DecodeString(23, 1388, 9);}
		public static string GetString24()	{return CachedStrings[24] ?? DecodeString(24, 1397, 12);}
		public static string GetString25()	{return CachedStrings[25] ?? DecodeString(25, 1409, 258);}
		public static string GetString26()	{return CachedStrings[26] ?? DecodeString(26, 1667, 9);}
		public static string GetString27()	{return CachedStrings[27] ?? DecodeString(27, 1676, 11);}
		/// <summary>
		/// Several entries share a length: 310 bytes here and at slots 31, 34, 154 and 157. Each
		/// still reads its own offset range and fills its own slot, so equal lengths say nothing
		/// about equal content.
		/// </summary>
		public static string GetString28()	{return CachedStrings[28] ?? DecodeString(28, 1687, 310);}
		public static string GetString29()	{return CachedStrings[29] ?? DecodeString(29, 1997, 9);}
		public static string GetString30()	{return CachedStrings[30] ?? DecodeString(30, 2006, 11);}
		public static string GetString31()	{return CachedStrings[31] ?? DecodeString(31, 2017, 310);}
		public static string GetString32()	{return CachedStrings[32] ?? DecodeString(32, 2327, 9);}
		public static string GetString33()	{return CachedStrings[33] ?? DecodeString(33, 2336, 12);}
		public static string GetString34()	{return CachedStrings[34] ?? DecodeString(34, 2348, 310);}
		public static string GetString35()	{return CachedStrings[35] ?? DecodeString(35, 2658, 9);}
		public static string GetString36()	{return CachedStrings[36] ?? DecodeString(36, 2667, 12);}
		/// <summary>
		/// 2679 + 358 = 3037 is the start of entry 38. A length written wrong by one byte would
		/// clip or extend the last character here and shift what the next entry decodes.
		/// </summary>
		public static string GetString37()	{return CachedStrings[37] ?? DecodeString(37, 2679, 358);}
		public static string GetString38()	{return CachedStrings[38] ?? DecodeString(38, 3037, 40);}
		public static string GetString39()	{return CachedStrings[39] ?? DecodeString(39, 3077, 19);}
		public static string GetString40()	{return CachedStrings[40] ?? DecodeString(40, 3096, 358);}
		public static string GetString41()	{return CachedStrings[41] ?? DecodeString(41, 3454, 9);}
		public static string GetString42()	{return CachedStrings[42] ?? DecodeString(42, 3463, 12);}
		public static string GetString43()	{return CachedStrings[43] ?? DecodeString(43, 3475, 406);}
		public static string GetString44()	{return CachedStrings[44] ?? DecodeString(44, 3881, 22);}
		public static string GetString45()	{return CachedStrings[45] ?? DecodeString(45, 3903, 12);}
		public static string GetString46()	{return CachedStrings[46] ?? DecodeString(46, 3915, 406);}
		public static string GetString47()	{return CachedStrings[47] ?? DecodeString(47, 4321, 9);}
		public static string GetString48()	{return CachedStrings[48] ?? DecodeString(48, 4330, 12);}
		/// <summary>
		/// 454 bytes from 4342 end at 4795, and entry 50 starts at 4796. Each slice is decoded
		/// independently, so an error in one entry's bytes does not change what other getters
		/// return.
		/// </summary>
		public static string GetString49()	{return CachedStrings[49] ?? DecodeString(49, 4342, 454);}
		public static string GetString50()	{return CachedStrings[50] ?? DecodeString(50, 4796, 40);}
		public static string GetString51()	{return CachedStrings[51] ?? DecodeString(51, 4836, 19);}
		public static string GetString52()	{return CachedStrings[52] ?? DecodeString(52, 4855, 454);}
		public static string GetString53()	{return CachedStrings[53] ?? DecodeString(53, 5309, 22);}
		public static string GetString54()	{return CachedStrings[54] ?? DecodeString(54, 5331, 12);}
		public static string GetString55()	{return CachedStrings[55] ?? DecodeString(55, 5343, 648);}
		public static string GetString56()	{return CachedStrings[56] ?? DecodeString(56, 5991, 22);}
		public static string GetString57()	{return CachedStrings[57] ?? DecodeString(57, 6013, 12);}
		/// <summary>
		/// At 864 bytes this is the longest slice in the table. It runs from 6025 to 6888, just
		/// before entry 59 at 6889.
		/// </summary>
		public static string GetString58()	{return CachedStrings[58] ?? DecodeString(58, 6025, 864);}
		public static string GetString59()	{return CachedStrings[59] ?? DecodeString(59, 6889, 16);}
		public static string GetString60()	{return CachedStrings[60] ?? DecodeString(60, 6905, 19);}
		public static string GetString61()	{return CachedStrings[61] ?? DecodeString(61, 6924, 358);}
		public static string GetString62()	{return CachedStrings[62] ?? DecodeString(62, 7282, 16);}
		public static string GetString63()	{return CachedStrings[63] ?? DecodeString(63, 7298, 19);}
		public static string GetString64()	{return CachedStrings[64] ?? DecodeString(64, 7317, 358);}
		public static string GetString65()	{return CachedStrings[65] ?? DecodeString(65, 7675, 16);}
		public static string GetString66()	{return CachedStrings[66] ?? DecodeString(66, 7691, 19);}
		/// <summary>
		/// 7710 + 426 = 8136, the offset of entry 68. Decoding cost grows with slice length, but it
		/// is paid only on the first call for each slot.
		/// </summary>
		public static string GetString67()	{return CachedStrings[67] ?? DecodeString(67, 7710, 426);}
		public static string GetString68()	{return CachedStrings[68] ?? DecodeString(68, 8136, 16);}
		public static string GetString69()	{return CachedStrings[69] ?? DecodeString(69, 8152, 19);}
		public static string GetString70()	{return CachedStrings[70] ?? DecodeString(70, 8171, 426);}
		public static string GetString71()	{return CachedStrings[71] ?? DecodeString(71, 8597, 16);}
		public static string GetString72()	{return CachedStrings[72] ?? DecodeString(72, 8613, 19);}
		public static string GetString73()	{return CachedStrings[73] ?? DecodeString(73, 8632, 426);}
		public static string GetString74()	{return CachedStrings[74] ?? DecodeString(74, 9058, 9);}
		public static string GetString75()	{return CachedStrings[75] ?? DecodeString(75, 9067, 11);}
		public static string GetString76()	{return CachedStrings[76] ?? DecodeString(76, 9078, 248);}
		public static string GetString77()	{return CachedStrings[77] ?? DecodeString(77, 9326, 9);}
		public static string GetString78()	{return CachedStrings[78] ?? DecodeString(78, 9335, 11);}
		public static string GetString79()	{return CachedStrings[79] ?? DecodeString(79, 9346, 248);}
		public static string GetString80()	{return CachedStrings[80] ?? DecodeString(80, 9594, 9);}
		public static string GetString81()	{return CachedStrings[81] ?? DecodeString(81, 9603, 12);}
		/// <summary>
		/// 9615 + 288 = 9903 is where entry 83 begins. The cache is never cleared here, so a
		/// decoded string stays in its slot for as long as the CachedStrings array itself is kept.
		/// </summary>
		public static string GetString82()	{return CachedStrings[82] ?? DecodeString(82, 9615, 288);}
		public static string GetString83()	{return CachedStrings[83] ?? DecodeString(83, 9903, 9);}
		public static string GetString84()	{return CachedStrings[84] ?? DecodeString(84, 9912, 12);}
		public static string GetString85()	{return CachedStrings[85] ?? DecodeString(85, 9924, 288);}
		public static string GetString86()	{return CachedStrings[86] ?? DecodeString(86, 10212, 22);}
		public static string GetString87()	{return CachedStrings[87] ?? DecodeString(87, 10234, 11);}
		public static string GetString88()	{return CachedStrings[88] ?? DecodeString(88, 10245, 328);}
		public static string GetString89()	{return CachedStrings[89] ?? DecodeString(89, 10573, 9);}
		public static string GetString90()	{return CachedStrings[90] ?? DecodeString(90, 10582, 11);}
		public static string GetString91()	{return CachedStrings[91] ?? DecodeString(91, 10593, 328);}
		public static string GetString92()	{return CachedStrings[92] ?? DecodeString(92, 10921, 22);}
		public static string GetString93()	{return CachedStrings[93] ?? DecodeString(93, 10943, 12);}
		public static string GetString94()	{return CachedStrings[94] ?? DecodeString(94, 10955, 328);}
		public static string GetString95()	{return CachedStrings[95] ?? DecodeString(95, 11283, 9);}
		public static string GetString96()	{return CachedStrings[96] ?? DecodeString(96, 11292, 12);}
		/// <summary>
		/// 11304 + 352 = 11656 is where entry 98 starts. Adding a new entry anywhere but after the
		/// last one would require renumbering every later slot and offset.
		/// </summary>
		public static string GetString97()	{return CachedStrings[97] ?? DecodeString(97, 11304, 352);}
		public static string GetString98()	{return CachedStrings[98] ?? DecodeString(98, 11656, 9);}
		public static string GetString99()	{return CachedStrings[99] ?? DecodeString(99, 11665, 12);}
		public static string GetString100()	{return CachedStrings[100] ?? DecodeString(100, 11677, 352);}
		public static string GetString101()	{return CachedStrings[101] ?? DecodeString(101, 12029, 22);}
		public static string GetString102()	{return CachedStrings[102] ?? DecodeString(102, 12051, 12);}
		public static string GetString103()	{return CachedStrings[103] ?? DecodeString(103, 12063, 402);}
		public static string GetString104()	{return CachedStrings[104] ?? DecodeString(104, 12465, 22);}
		public static string GetString105()	{return CachedStrings[105] ?? DecodeString(105, 12487, 12);}
		public static string GetString106()	{return CachedStrings[106] ?? DecodeString(106, 12499, 402);}
		public static string GetString107()	{return CachedStrings[107] ?? DecodeString(107, 12901, 9);}
		public static string GetString108()	{return CachedStrings[108] ?? DecodeString(108, 12910, 11);}
		/// <summary>
		/// This entry is 404 bytes, two more than entries 103 and 106. It runs from 12921 to 13324,
		/// with entry 110 at 13325.
		/// </summary>
		public static string GetString109()	{return CachedStrings[109] ?? DecodeString(109, 12921, 404);}
		public static string GetString110()	{return CachedStrings[110] ?? DecodeString(110, 13325, 22);}
		public static string GetString111()	{return CachedStrings[111] ?? DecodeString(111, 13347, 12);}
		/// <summary>
		/// 13359 + 478 = 13837 is the start of entry 113. The same length appears again for entry
		/// 115, which starts at 13871.
		/// </summary>
		public static string GetString112()	{return CachedStrings[112] ?? DecodeString(112, 13359, 478);}
		public static string GetString113()	{return CachedStrings[113] ?? DecodeString(113, 13837, 22);}
		public static string GetString114()	{return CachedStrings[114] ?? DecodeString(114, 13859, 12);}
		public static string GetString115()	{return CachedStrings[115] ?? DecodeString(115, 13871, 478);}
		public static string GetString116()	{return CachedStrings[116] ?? DecodeString(116, 14349, 22);}
		public static string GetString117()	{return CachedStrings[117] ?? DecodeString(117, 14371, 12);}
		public static string GetString118()	{return CachedStrings[118] ?? DecodeString(118, 14383, 622);}
		public static string GetString119()	{return CachedStrings[119] ?? DecodeString(119, 15005, 22);}
		public static string GetString120()	{return CachedStrings[120] ?? DecodeString(120, 15027, 12);}
		/// <summary>
		/// 624 bytes from 15039 reach 15662, and entry 122 starts at 15663. Entry 118, two getters
		/// above, is 622 bytes, so near-equal lengths still come from separate byte ranges.
		/// </summary>
		public static string GetString121()	{return CachedStrings[121] ?? DecodeString(121, 15039, 624);}
		public static string GetString122()	{return CachedStrings[122] ?? DecodeString(122, 15663, 22);}
		public static string GetString123()	{return CachedStrings[123] ?? DecodeString(123, 15685, 12);}
		/// <summary>
		/// 844 bytes from 15697 take this entry up to 16540, and entry 125 starts at 16541.
		/// </summary>
		public static string GetString124()	{return CachedStrings[124] ?? DecodeString(124, 15697, 844);}
		public static string GetString125()	{return CachedStrings[125] ?? DecodeString(125, 16541, 22);}
		public static string GetString126()	{return CachedStrings[126] ?? DecodeString(126, 16563, 12);}
		public static string GetString127()	{return CachedStrings[127] ?? DecodeString(127, 16575, 844);}
		public static string GetString128()	{return CachedStrings[128] ?? DecodeString(128, 17419, 16);}
		public static string GetString129()	{return CachedStrings[129] ?? DecodeString(129, 17435, 19);}
		public static string GetString130()	{return CachedStrings[130] ?? DecodeString(130, 17454, 342);}
		public static string GetString131()	{return CachedStrings[131] ?? DecodeString(131, 17796, 16);}
		public static string GetString132()	{return CachedStrings[132] ?? DecodeString(132, 17812, 19);}
		public static string GetString133()	{return CachedStrings[133] ?? DecodeString(133, 17831, 342);}
		public static string GetString134()	{return CachedStrings[134] ?? DecodeString(134, 18173, 16);}
		public static string GetString135()	{return CachedStrings[135] ?? DecodeString(135, 18189, 19);}
		public static string GetString136()	{return CachedStrings[136] ?? DecodeString(136, 18208, 342);}
		public static string GetString137()	{return CachedStrings[137] ?? DecodeString(137, 18550, 16);}
		public static string GetString138()	{return CachedStrings[138] ?? DecodeString(138, 18566, 20);}
		/// <summary>
		/// 18586 + 402 = 18988 is the offset of entry 140. A missed slot is decoded only when this
		/// getter is actually called; calling other getters never fills it.
		/// </summary>
		public static string GetString139()	{return CachedStrings[139] ?? DecodeString(139, 18586, 402);}
		public static string GetString140()	{return CachedStrings[140] ?? DecodeString(140, 18988, 16);}
		public static string GetString141()	{return CachedStrings[141] ?? DecodeString(141, 19004, 20);}
		public static string GetString142()	{return CachedStrings[142] ?? DecodeString(142, 19024, 402);}
		public static string GetString143()	{return CachedStrings[143] ?? DecodeString(143, 19426, 16);}
		public static string GetString144()	{return CachedStrings[144] ?? DecodeString(144, 19442, 20);}
		public static string GetString145()	{return CachedStrings[145] ?? DecodeString(145, 19462, 402);}
		public static string GetString146()	{return CachedStrings[146] ?? DecodeString(146, 19864, 16);}
		public static string GetString147()	{return CachedStrings[147] ?? DecodeString(147, 19880, 20);}
		public static string GetString148()	{return CachedStrings[148] ?? DecodeString(148, 19900, 554);}
		public static string GetString149()	{return CachedStrings[149] ?? DecodeString(149, 20454, 16);}
		public static string GetString150()	{return CachedStrings[150] ?? DecodeString(150, 20470, 20);}
		/// <summary>
		/// 20490 + 644 = 21134 is where entry 152 begins, after which lengths drop back to 15 and
		/// 20 bytes.
		/// </summary>
		public static string GetString151()	{return CachedStrings[151] ?? DecodeString(151, 20490, 644);}
		public static string GetString152()	{return CachedStrings[152] ?? DecodeString(152, 21134, 15);}
		public static string GetString153()	{return CachedStrings[153] ?? DecodeString(153, 21149, 20);}
		public static string GetString154()	{return CachedStrings[154] ?? DecodeString(154, 21169, 310);}
		public static string GetString155()	{return CachedStrings[155] ?? DecodeString(155, 21479, 15);}
		public static string GetString156()	{return CachedStrings[156] ?? DecodeString(156, 21494, 20);}
		public static string GetString157()	{return CachedStrings[157] ?? DecodeString(157, 21514, 310);}
		public static string GetString158()	{return CachedStrings[158] ?? DecodeString(158, 21824, 15);}
		public static string GetString159()	{return CachedStrings[159] ?? DecodeString(159, 21839, 20);}
		public static string GetString160()	{return CachedStrings[160] ?? DecodeString(160, 21859, 454);}
		public static string GetString161()	{return CachedStrings[161] ?? DecodeString(161, 22313, 15);}
		public static string GetString162()	{return CachedStrings[162] ?? DecodeString(162, 22328, 20);}
		public static string GetString163()	{return CachedStrings[163] ?? DecodeString(163, 22348, 454);}
		public static string GetString164()	{return CachedStrings[164] ?? DecodeString(164, 22802, 22);}
		/// <summary>
		/// This slot reads only 4 bytes, from 22824 to 22827. Even at this size, the first call
		/// still decodes and every later call returns the cached instance.
		/// </summary>
		public static string GetString165()	{return CachedStrings[165] ?? DecodeString(165, 22824, 4);}
		public static string GetString166()	{return CachedStrings[166] ?? DecodeString(166, 22828, 15);}
		public static string GetString167()	{return CachedStrings[167] ?? DecodeString(167, 22843, 25);}
		public static string GetString168()	{return CachedStrings[168] ?? DecodeString(168, 22868, 17);}
		public static string GetString169()	{return CachedStrings[169] ?? DecodeString(169, 22885, 21);}
		public static string GetString170()	{return CachedStrings[170] ?? DecodeString(170, 22906, 13);}
		public static string GetString171()	{return CachedStrings[171] ?? DecodeString(171, 22919, 22);}
		public static string GetString172()	{return CachedStrings[172] ?? DecodeString(172, 22941, 8);}
		public static string GetString173()	{return CachedStrings[173] ?? DecodeString(173, 22949, 27);}
		/// <summary>
		/// 22976 + 44 = 23020. The next three slices are each 3 bytes: 23020, 23023 and 23026.
		/// </summary>
		public static string GetString174()	{return CachedStrings[174] ?? DecodeString(174, 22976, 44);}
		public static string GetString175()	{return CachedStrings[175] ?? DecodeString(175, 23020, 3);}
		public static string GetString176()	{return CachedStrings[176] ?? DecodeString(176, 23023, 3);}
		public static string GetString177()	{return CachedStrings[177] ?? DecodeString(177, 23026, 5);}
		public static string GetString178()	{return CachedStrings[178] ?? DecodeString(178, 23031, 33);}
		public static string GetString179()	{return CachedStrings[179] ?? DecodeString(179, 23064, 13);}
		/// <summary>
		/// 62 bytes from 23077 end at 23138, and entry 181 starts at 23139.
		/// </summary>
		public static string GetString180()	{return CachedStrings[180] ?? DecodeString(180, 23077, 62);}
		public static string GetString181()	{return CachedStrings[181] ?? DecodeString(181, 23139, 54);}
		public static string GetString182()	{return CachedStrings[182] ?? DecodeString(182, 23193, 16);}
		public static string GetString183()	{return CachedStrings[183] ?? DecodeString(183, 23209, 16);}
		/// <summary>
		/// From here many entries are 16 or 20 bytes long: 23225 + 16 = 23241 for the next entry.
		/// </summary>
		public static string GetString184()	{return CachedStrings[184] ?? DecodeString(184, 23225, 16);}
		public static string GetString185()	{return CachedStrings[185] ?? DecodeString(185, 23241, 16);}
		public static string GetString186()	{return CachedStrings[186] ?? DecodeString(186, 23257, 20);}
		public static string GetString187()	{return CachedStrings[187] ?? DecodeString(187, 23277, 16);}
		public static string GetString188()	{return CachedStrings[188] ?? DecodeString(188, 23293, 16);}
		public static string GetString189()	{return CachedStrings[189] ?? DecodeString(189, 23309, 16);}
		public static string GetString190()	{return CachedStrings[190] ?? DecodeString(190, 23325, 16);}
		public static string GetString191()	{return CachedStrings[191] ?? DecodeString(191, 23341, 20);}
		public static string GetString192()	{return CachedStrings[192] ?? DecodeString(192, 23361, 16);}
		public static string GetString193()	{return CachedStrings[193] ?? DecodeString(193, 23377, 16);}
		public static string GetString194()	{return CachedStrings[194] ?? DecodeString(194, 23393, 16);}
		public static string GetString195()	{return CachedStrings[195] ?? DecodeString(195, 23409, 16);}
		public static string GetString196()	{return CachedStrings[196] ?? DecodeString(196, 23425, 20);}
		public static string GetString197()	{return CachedStrings[197] ?? DecodeString(197, 23445, 13);}
		public static string GetString198()	{return CachedStrings[198] ?? DecodeString(198, 23458, 14);}
		public static string GetString199()	{return CachedStrings[199] ?? DecodeString(199, 23472, 14);}
		public static string GetString200()	{return CachedStrings[200] ?? DecodeString(200, 23486, 13);}
		public static string GetString201()	{return CachedStrings[201] ?? DecodeString(201, 23499, 12);}
		public static string GetString202()	{return CachedStrings[202] ?? DecodeString(202, 23511, 20);}
		public static string GetString203()	{return CachedStrings[203] ?? DecodeString(203, 23531, 20);}
		/// <summary>
		/// A 4-byte slice from 23551, followed by four 7-byte entries starting at 23555, 23562,
		/// 23569 and 23576.
		/// </summary>
		public static string GetString204()	{return CachedStrings[204] ?? DecodeString(204, 23551, 4);}
		public static string GetString205()	{return CachedStrings[205] ?? DecodeString(205, 23555, 7);}
		public static string GetString206()	{return CachedStrings[206] ?? DecodeString(206, 23562, 7);}
		public static string GetString207()	{return CachedStrings[207] ?? DecodeString(207, 23569, 7);}
		public static string GetString208()	{return CachedStrings[208] ?? DecodeString(208, 23576, 7);}
		public static string GetString209()	{return CachedStrings[209] ?? DecodeString(209, 23583, 3);}
		public static string GetString210()	{return CachedStrings[210] ?? DecodeString(210, 23586, 9);}
		public static string GetString211()	{return CachedStrings[211] ?? DecodeString(211, 23595, 8);}
		public static string GetString212()	{return CachedStrings[212] ?? DecodeString(212, 23603, 14);}
		public static string GetString213()	{return CachedStrings[213] ?? DecodeString(213, 23617, 9);}
		public static string GetString214()	{return CachedStrings[214] ?? DecodeString(214, 23626, 11);}
		public static string GetString215()	{return CachedStrings[215] ?? DecodeString(215, 23637, 11);}
		public static string GetString216()	{return CachedStrings[216] ?? DecodeString(216, 23648, 8);}
		public static string GetString217()	{return CachedStrings[217] ?? DecodeString(217, 23656, 14);}
		/// <summary>
		/// 23670 + 56 = 23726 is where entry 219 begins, followed by 43 and 42 bytes.
		/// </summary>
		public static string GetString218()	{return CachedStrings[218] ?? DecodeString(218, 23670, 56);}
		public static string GetString219()	{return CachedStrings[219] ?? DecodeString(219, 23726, 43);}
		public static string GetString220()	{return CachedStrings[220] ?? DecodeString(220, 23769, 42);}
		public static string GetString221()	{return CachedStrings[221] ?? DecodeString(221, 23811, 15);}
		public static string GetString222()	{return CachedStrings[222] ?? DecodeString(222, 23826, 17);}
		public static string GetString223()	{return CachedStrings[223] ?? DecodeString(223, 23843, 17);}
		public static string GetString224()	{return CachedStrings[224] ?? DecodeString(224, 23860, 17);}
		public static string GetString225()	{return CachedStrings[225] ?? DecodeString(225, 23877, 17);}
		public static string GetString226()	{return CachedStrings[226] ?? DecodeString(226, 23894, 13);}
		public static string GetString227()	{return CachedStrings[227] ?? DecodeString(227, 23907, 15);}
		public static string GetString228()	{return CachedStrings[228] ?? DecodeString(228, 23922, 13);}
		public static string GetString229()	{return CachedStrings[229] ?? DecodeString(229, 23935, 12);}
		public static string GetString230()	{return CachedStrings[230] ?? DecodeString(230, 23947, 13);}
		public static string GetString231()	{return CachedStrings[231] ?? DecodeString(231, 23960, 15);}
		public static string GetString232()	{return CachedStrings[232] ?? DecodeString(232, 23975, 15);}
		public static string GetString233()	{return CachedStrings[233] ?? DecodeString(233, 23990, 15);}
		public static string GetString234()	{return CachedStrings[234] ?? DecodeString(234, 24005, 15);}
		/// <summary>
		/// A 6-byte slice from 24020; entry 236 starts at 24026 and takes 23 bytes.
		/// </summary>
		public static string GetString235()	{return CachedStrings[235] ?? DecodeString(235, 24020, 6);}
		public static string GetString236()	{return CachedStrings[236] ?? DecodeString(236, 24026, 23);}
		public static string GetString237()	{return CachedStrings[237] ?? DecodeString(237, 24049, 25);}
		public static string GetString238()	{return CachedStrings[238] ?? DecodeString(238, 24074, 25);}
		public static string GetString239()	{return CachedStrings[239] ?? DecodeString(239, 24099, 25);}
		public static string GetString240()	{return CachedStrings[240] ?? DecodeString(240, 24124, 25);}
		public static string GetString241()	{return CachedStrings[241] ?? DecodeString(241, 24149, 6);}
		public static string GetString242()	{return CachedStrings[242] ?? DecodeString(242, 24155, 6);}
		public static string GetString243()	{return CachedStrings[243] ?? DecodeString(243, 24161, 6);}
		public static string GetString244()	{return CachedStrings[244] ?? DecodeString(244, 24167, 6);}
		public static string GetString245()	{return CachedStrings[245] ?? DecodeString(245, 24173, 5);}
		/// <summary>
		/// 24178 + 43 = 24221 is the start of entry 247, the last entry before the closing run of
		/// 3-byte slices.
		/// </summary>
		public static string GetString246()	{return CachedStrings[246] ?? DecodeString(246, 24178, 43);}
		public static string GetString247()	{return CachedStrings[247] ?? DecodeString(247, 24221, 7);}
		public static string GetString248()	{return CachedStrings[248] ?? DecodeString(248, 24228, 3);}
		public static string GetString249()	{return CachedStrings[249] ?? DecodeString(249, 24231, 3);}
		/// <summary>
		/// This is the final entry: 3 bytes from 24234 end at byte 24236. That makes 24,237 the
		/// smallest EncodedData length from which every getter can read, and index 250 the highest
		/// slot, so CachedStrings needs at least 251 elements.
		/// </summary>
		public static string GetString250()	{return CachedStrings[250] ?? DecodeString(250, 24234, 3);}
	}
}
