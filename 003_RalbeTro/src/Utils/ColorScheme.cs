/*
 * Defines named colour palettes as ordered lists of WPF colours and exposes a fixed set of
 * built-in palettes as static properties. A static constructor builds every built-in palette once,
 * before any static member or instance is first used, and then gathers four of them into
 * DefaultColorSchemes. Each instance pairs a display name with its colour list and asks
 * DmapChart.CreatePreview for a bitmap the first time Preview is read, then keeps that bitmap for
 * every later read. Outside code cannot replace Name or Colors, so apart from edits made through
 * the list object itself, the only state that changes over an instance's life is the cached
 * preview.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalbeTro.Utils
{
	/// <summary>
	/// The debugger shows an instance by its Name text alone, so a built-in scheme appears as, for
	/// example, "Plus/Minus" instead of the type name. This makes the entries of
	/// DefaultColorSchemes easy to tell apart when inspected.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Name}")]
	public class ColorScheme
	{
		/// <summary>
		/// Stores both arguments as given, with no checks. A null name, a null list or an empty
		/// list is accepted here, and any problem only shows up later where Name or Colors is read.
		/// Nothing is computed at construction time, and no preview bitmap is built until Preview
		/// is first read.
		/// </summary>
		public ColorScheme(string name, IList<Color> colors)
		{
			this.Name = name;
			// The list reference itself is kept, not a copy. Whoever built the list can still
			// change its contents, and those changes are visible through Colors. A preview that
			// was already cached will not reflect them.
			this.Colors = colors;
		}

		/// <summary>
		/// Backing store for Preview. It stays null until the first read of Preview and holds the
		/// generated bitmap from then on. No code here clears or resets it.
		/// </summary>
		BitmapSource _preview;

		/// <summary>
		/// Display text for the scheme. It does not always match the static property name:
		/// PlusMinus is named "Plus/Minus" and HotCold is named "Hot/Cold". Any lookup by name must
		/// use these strings, not the property identifiers.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Entries are kept in palette order, from the first colour to the last. The built-in lists
		/// differ in length: Binary has 2 entries, Lines has 13, Rainbow, Greyscale, PlusMinus and
		/// HotCold have 40 each, and the remaining four are much longer. Code that reads Colors
		/// must not assume a fixed count.
		/// </summary>
		public IList<Color> Colors { get; private set; }

		/// <summary>
		/// Read-only bitmap that stands for the whole scheme. DmapChart builds it from this
		/// instance on demand, and only the first successful read pays the cost of building it.
		/// </summary>
		public BitmapSource Preview
		{
			// The null-coalescing assignment drives the caching. On the first read _preview is
			// null, so CreatePreview(this) runs, its result is stored in _preview, and that result
			// is returned. On the second read the stored bitmap is returned directly. If
			// CreatePreview ever returned null, the field would stay null and the next read would
			// call it again.
			get { return _preview ?? (_preview = DmapChart.CreatePreview(this)); }
		}

		/// <summary>
		/// The subset offered as defaults. It is assigned as an array, so Add or Remove through
		/// this IList throws NotSupportedException, although its elements could still be replaced
		/// by index. Lines, Binary, Morgenstemning, Viridis, Magma and Plasma are not in it and are
		/// reachable only through their own properties.
		/// </summary>
		public static IList<ColorScheme> DefaultColorSchemes { get; private set; }
		/// <summary>
		/// Each of the ten built-in schemes below is assigned exactly once, in the static
		/// constructor. The private setters stop code outside the class from swapping one out, so
		/// every reader gets the same shared instance and therefore the same cached preview.
		/// </summary>
		public static ColorScheme Rainbow { get; private set; }
		public static ColorScheme Greyscale { get; private set; }
		public static ColorScheme PlusMinus { get; private set; }
		public static ColorScheme HotCold { get; private set; }
		public static ColorScheme Lines { get; private set; }
		/// <summary>
		/// Unlike the gradient schemes, this one holds only two colours. Code that maps values to
		/// colours by position gets only two possible results from it.
		/// </summary>
		public static ColorScheme Binary { get; private set; }
		public static ColorScheme Morgenstemning { get; private set; }
		public static ColorScheme Viridis { get; private set; }
		public static ColorScheme Magma { get; private set; }
		public static ColorScheme Plasma { get; private set; }

		/// <summary>
		/// Runs once, before the first access to any static member and before the first instance is
		/// created. The order of its statements matters only for the last one. DefaultColorSchemes
		/// reads Rainbow, Greyscale, PlusMinus and HotCold, so it has to stay after their
		/// assignments. Moved earlier, the array would capture null entries. Previews are not built
		/// here, so loading the class creates no bitmaps.
		/// </summary>
		static ColorScheme()
		{
			// Gradient that starts at dark blue-violet (13, 8, 135) and ends at yellow (240, 247,
			// 36). Along the way red climbs to 254 and then eases back to 240, green rises from
			// single digits to 247, and blue rises slightly to 168 and then falls to 36. Entries
			// are written five per source line, and that layout has no meaning of its own.
			Plasma = new ColorScheme("Plasma", new List<Color>
			{
				Color.FromRgb(13, 8, 135), Color.FromRgb(16, 7, 136), Color.FromRgb(19, 7, 137), Color.FromRgb(22, 7, 138), Color.FromRgb(25, 6, 140), 
				Color.FromRgb(27, 6, 141), Color.FromRgb(29, 6, 142), Color.FromRgb(32, 6, 143), Color.FromRgb(34, 6, 144), Color.FromRgb(36, 6, 145),
				Color.FromRgb(38, 5, 145), Color.FromRgb(40, 5, 146), Color.FromRgb(42, 5, 147), Color.FromRgb(44, 5, 148), Color.FromRgb(46, 5, 149),
				Color.FromRgb(47, 5, 150), Color.FromRgb(49, 5, 151), Color.FromRgb(51, 5, 151), Color.FromRgb(53, 4, 152), Color.FromRgb(55, 4, 153),
				Color.FromRgb(56, 4, 154), Color.FromRgb(58, 4, 154), Color.FromRgb(60, 4, 155), Color.FromRgb(62, 4, 156), Color.FromRgb(63, 4, 156),
				Color.FromRgb(65, 4, 157), Color.FromRgb(67, 3, 158), Color.FromRgb(68, 3, 158), Color.FromRgb(70, 3, 159), Color.FromRgb(72, 3, 159),
				Color.FromRgb(73, 3, 160), Color.FromRgb(75, 3, 161), Color.FromRgb(76, 2, 161), Color.FromRgb(78, 2, 162), Color.FromRgb(80, 2, 162),
				Color.FromRgb(81, 2, 163), Color.FromRgb(83, 2, 163), Color.FromRgb(85, 2, 164), Color.FromRgb(86, 1, 164), Color.FromRgb(88, 1, 164),
				Color.FromRgb(89, 1, 165), Color.FromRgb(91, 1, 165), Color.FromRgb(92, 1, 166), Color.FromRgb(94, 1, 166), Color.FromRgb(96, 1, 166),
				Color.FromRgb(97, 0, 167), Color.FromRgb(99, 0, 167), Color.FromRgb(100, 0, 167), Color.FromRgb(102, 0, 167), Color.FromRgb(103, 0, 168),
				Color.FromRgb(105, 0, 168), Color.FromRgb(106, 0, 168), Color.FromRgb(108, 0, 168), Color.FromRgb(110, 0, 168), Color.FromRgb(111, 0, 168),
				Color.FromRgb(113, 0, 168), Color.FromRgb(114, 1, 168), Color.FromRgb(116, 1, 168), Color.FromRgb(117, 1, 168), Color.FromRgb(119, 1, 168),
				Color.FromRgb(120, 1, 168), Color.FromRgb(122, 2, 168), Color.FromRgb(123, 2, 168), Color.FromRgb(125, 3, 168), Color.FromRgb(126, 3, 168),
				Color.FromRgb(128, 4, 168), Color.FromRgb(129, 4, 167), Color.FromRgb(131, 5, 167), Color.FromRgb(132, 5, 167), Color.FromRgb(134, 6, 166),
				Color.FromRgb(135, 7, 166), Color.FromRgb(136, 8, 166), Color.FromRgb(138, 9, 165), Color.FromRgb(139, 10, 165), Color.FromRgb(141, 11, 165),
				Color.FromRgb(142, 12, 164), Color.FromRgb(143, 13, 164), Color.FromRgb(145, 14, 163), Color.FromRgb(146, 15, 163), Color.FromRgb(148, 16, 162),
				Color.FromRgb(149, 17, 161), Color.FromRgb(150, 19, 161), Color.FromRgb(152, 20, 160), Color.FromRgb(153, 21, 159), Color.FromRgb(154, 22, 159),
				Color.FromRgb(156, 23, 158), Color.FromRgb(157, 24, 157), Color.FromRgb(158, 25, 157), Color.FromRgb(160, 26, 156), Color.FromRgb(161, 27, 155),
				Color.FromRgb(162, 29, 154), Color.FromRgb(163, 30, 154), Color.FromRgb(165, 31, 153), Color.FromRgb(166, 32, 152), Color.FromRgb(167, 33, 151),
				Color.FromRgb(168, 34, 150), Color.FromRgb(170, 35, 149), Color.FromRgb(171, 36, 148), Color.FromRgb(172, 38, 148), Color.FromRgb(173, 39, 147),
				Color.FromRgb(174, 40, 146), Color.FromRgb(176, 41, 145), Color.FromRgb(177, 42, 144), Color.FromRgb(178, 43, 143), Color.FromRgb(179, 44, 142),
				Color.FromRgb(180, 46, 141), Color.FromRgb(181, 47, 140), Color.FromRgb(182, 48, 139), Color.FromRgb(183, 49, 138), Color.FromRgb(184, 50, 137),
				Color.FromRgb(186, 51, 136), Color.FromRgb(187, 52, 136), Color.FromRgb(188, 53, 135), Color.FromRgb(189, 55, 134), Color.FromRgb(190, 56, 133),
				Color.FromRgb(191, 57, 132), Color.FromRgb(192, 58, 131), Color.FromRgb(193, 59, 130), Color.FromRgb(194, 60, 129), Color.FromRgb(195, 61, 128),
				Color.FromRgb(196, 62, 127), Color.FromRgb(197, 64, 126), Color.FromRgb(198, 65, 125), Color.FromRgb(199, 66, 124), Color.FromRgb(200, 67, 123),
				Color.FromRgb(201, 68, 122), Color.FromRgb(202, 69, 122), Color.FromRgb(203, 70, 121), Color.FromRgb(204, 71, 120), Color.FromRgb(204, 73, 119),
				Color.FromRgb(205, 74, 118), Color.FromRgb(206, 75, 117), Color.FromRgb(207, 76, 116), Color.FromRgb(208, 77, 115), Color.FromRgb(209, 78, 114),
				Color.FromRgb(210, 79, 113), Color.FromRgb(211, 81, 113), Color.FromRgb(212, 82, 112), Color.FromRgb(213, 83, 111), Color.FromRgb(213, 84, 110),
				Color.FromRgb(214, 85, 109), Color.FromRgb(215, 86, 108), Color.FromRgb(216, 87, 107), Color.FromRgb(217, 88, 106), Color.FromRgb(218, 90, 106),
				Color.FromRgb(218, 91, 105), Color.FromRgb(219, 92, 104), Color.FromRgb(220, 93, 103), Color.FromRgb(221, 94, 102), Color.FromRgb(222, 95, 101),
				Color.FromRgb(222, 97, 100), Color.FromRgb(223, 98, 99), Color.FromRgb(224, 99, 99), Color.FromRgb(225, 100, 98), Color.FromRgb(226, 101, 97),
				Color.FromRgb(226, 102, 96), Color.FromRgb(227, 104, 95), Color.FromRgb(228, 105, 94), Color.FromRgb(229, 106, 93), Color.FromRgb(229, 107, 93),
				Color.FromRgb(230, 108, 92), Color.FromRgb(231, 110, 91), Color.FromRgb(231, 111, 90), Color.FromRgb(232, 112, 89), Color.FromRgb(233, 113, 88),
				Color.FromRgb(233, 114, 87), Color.FromRgb(234, 116, 87), Color.FromRgb(235, 117, 86), Color.FromRgb(235, 118, 85), Color.FromRgb(236, 119, 84),
				Color.FromRgb(237, 121, 83), Color.FromRgb(237, 122, 82), Color.FromRgb(238, 123, 81), Color.FromRgb(239, 124, 81), Color.FromRgb(239, 126, 80),
				Color.FromRgb(240, 127, 79), Color.FromRgb(240, 128, 78), Color.FromRgb(241, 129, 77), Color.FromRgb(241, 131, 76), Color.FromRgb(242, 132, 75),
				Color.FromRgb(243, 133, 75), Color.FromRgb(243, 135, 74), Color.FromRgb(244, 136, 73), Color.FromRgb(244, 137, 72), Color.FromRgb(245, 139, 71),
				Color.FromRgb(245, 140, 70), Color.FromRgb(246, 141, 69), Color.FromRgb(246, 143, 68), Color.FromRgb(247, 144, 68), Color.FromRgb(247, 145, 67),
				Color.FromRgb(247, 147, 66), Color.FromRgb(248, 148, 65), Color.FromRgb(248, 149, 64), Color.FromRgb(249, 151, 63), Color.FromRgb(249, 152, 62),
				Color.FromRgb(249, 154, 62), Color.FromRgb(250, 155, 61), Color.FromRgb(250, 156, 60), Color.FromRgb(250, 158, 59), Color.FromRgb(251, 159, 58),
				Color.FromRgb(251, 161, 57), Color.FromRgb(251, 162, 56), Color.FromRgb(252, 163, 56), Color.FromRgb(252, 165, 55), Color.FromRgb(252, 166, 54),
				Color.FromRgb(252, 168, 53), Color.FromRgb(252, 169, 52), Color.FromRgb(253, 171, 51), Color.FromRgb(253, 172, 51), Color.FromRgb(253, 174, 50),
				Color.FromRgb(253, 175, 49), Color.FromRgb(253, 177, 48), Color.FromRgb(253, 178, 47), Color.FromRgb(253, 180, 47), Color.FromRgb(253, 181, 46),
				Color.FromRgb(254, 183, 45), Color.FromRgb(254, 184, 44), Color.FromRgb(254, 186, 44), Color.FromRgb(254, 187, 43), Color.FromRgb(254, 189, 42),
				Color.FromRgb(254, 190, 42), Color.FromRgb(254, 192, 41), Color.FromRgb(253, 194, 41), Color.FromRgb(253, 195, 40), Color.FromRgb(253, 197, 39),
				Color.FromRgb(253, 198, 39), Color.FromRgb(253, 200, 39), Color.FromRgb(253, 202, 38), Color.FromRgb(253, 203, 38), Color.FromRgb(252, 205, 37),
				Color.FromRgb(252, 206, 37), Color.FromRgb(252, 208, 37), Color.FromRgb(252, 210, 37), Color.FromRgb(251, 211, 36), Color.FromRgb(251, 213, 36),
				Color.FromRgb(251, 215, 36), Color.FromRgb(250, 216, 36), Color.FromRgb(250, 218, 36), Color.FromRgb(249, 220, 36), Color.FromRgb(249, 221, 37),
				Color.FromRgb(248, 223, 37), Color.FromRgb(248, 225, 37), Color.FromRgb(247, 226, 37), Color.FromRgb(247, 228, 37), Color.FromRgb(246, 230, 38),
				Color.FromRgb(246, 232, 38), Color.FromRgb(245, 233, 38), Color.FromRgb(245, 235, 39), Color.FromRgb(244, 237, 39), Color.FromRgb(243, 238, 39),
				Color.FromRgb(243, 240, 39), Color.FromRgb(242, 242, 39), Color.FromRgb(241, 244, 38), Color.FromRgb(241, 245, 37), Color.FromRgb(240, 247, 36),
			});
			// Gradient from near-black (0, 0, 4) to pale yellow-white (252, 253, 191). Red rises
			// across almost the whole list to 254. Green stays below about 70 for the first half
			// and then rises to 253. Blue climbs to about 130, sinks to about 92 in the middle of
			// the list, and rises again to 191 at the end.
			Magma = new ColorScheme("Magma", new List<Color>
			{
				Color.FromRgb(0, 0, 4), Color.FromRgb(1, 0, 5), Color.FromRgb(1, 1, 6), Color.FromRgb(1, 1, 8), Color.FromRgb(2, 1, 9), 
				Color.FromRgb(2, 2, 11), Color.FromRgb(2, 2, 13), Color.FromRgb(3, 3, 15), Color.FromRgb(3, 3, 18), Color.FromRgb(4, 4, 20),
				Color.FromRgb(5, 4, 22), Color.FromRgb(6, 5, 24), Color.FromRgb(6, 5, 26), Color.FromRgb(7, 6, 28), Color.FromRgb(8, 7, 30),
				Color.FromRgb(9, 7, 32), Color.FromRgb(10, 8, 34), Color.FromRgb(11, 9, 36), Color.FromRgb(12, 9, 38), Color.FromRgb(13, 10, 41),
				Color.FromRgb(14, 11, 43), Color.FromRgb(16, 11, 45), Color.FromRgb(17, 12, 47), Color.FromRgb(18, 13, 49), Color.FromRgb(19, 13, 52),
				Color.FromRgb(20, 14, 54), Color.FromRgb(21, 14, 56), Color.FromRgb(22, 15, 59), Color.FromRgb(24, 15, 61), Color.FromRgb(25, 16, 63),
				Color.FromRgb(26, 16, 66), Color.FromRgb(28, 16, 68), Color.FromRgb(29, 17, 71), Color.FromRgb(30, 17, 73), Color.FromRgb(32, 17, 75),
				Color.FromRgb(33, 17, 78), Color.FromRgb(34, 17, 80), Color.FromRgb(36, 18, 83), Color.FromRgb(37, 18, 85), Color.FromRgb(39, 18, 88),
				Color.FromRgb(41, 17, 90), Color.FromRgb(42, 17, 92), Color.FromRgb(44, 17, 95), Color.FromRgb(45, 17, 97), Color.FromRgb(47, 17, 99),
				Color.FromRgb(49, 17, 101), Color.FromRgb(51, 16, 103), Color.FromRgb(52, 16, 105), Color.FromRgb(54, 16, 107), Color.FromRgb(56, 16, 108),
				Color.FromRgb(57, 15, 110), Color.FromRgb(59, 15, 112), Color.FromRgb(61, 15, 113), Color.FromRgb(63, 15, 114), Color.FromRgb(64, 15, 116),
				Color.FromRgb(66, 15, 117), Color.FromRgb(68, 15, 118), Color.FromRgb(69, 16, 119), Color.FromRgb(71, 16, 120), Color.FromRgb(73, 16, 120),
				Color.FromRgb(74, 16, 121), Color.FromRgb(76, 17, 122), Color.FromRgb(78, 17, 123), Color.FromRgb(79, 18, 123), Color.FromRgb(81, 18, 124),
				Color.FromRgb(82, 19, 124), Color.FromRgb(84, 19, 125), Color.FromRgb(86, 20, 125), Color.FromRgb(87, 21, 126), Color.FromRgb(89, 21, 126),
				Color.FromRgb(90, 22, 126), Color.FromRgb(92, 22, 127), Color.FromRgb(93, 23, 127), Color.FromRgb(95, 24, 127), Color.FromRgb(96, 24, 128),
				Color.FromRgb(98, 25, 128), Color.FromRgb(100, 26, 128), Color.FromRgb(101, 26, 128), Color.FromRgb(103, 27, 128), Color.FromRgb(104, 28, 129),
				Color.FromRgb(106, 28, 129), Color.FromRgb(107, 29, 129), Color.FromRgb(109, 29, 129), Color.FromRgb(110, 30, 129), Color.FromRgb(112, 31, 129),
				Color.FromRgb(114, 31, 129), Color.FromRgb(115, 32, 129), Color.FromRgb(117, 33, 129), Color.FromRgb(118, 33, 129), Color.FromRgb(120, 34, 129),
				Color.FromRgb(121, 34, 130), Color.FromRgb(123, 35, 130), Color.FromRgb(124, 35, 130), Color.FromRgb(126, 36, 130), Color.FromRgb(128, 37, 130),
				Color.FromRgb(129, 37, 129), Color.FromRgb(131, 38, 129), Color.FromRgb(132, 38, 129), Color.FromRgb(134, 39, 129), Color.FromRgb(136, 39, 129),
				Color.FromRgb(137, 40, 129), Color.FromRgb(139, 41, 129), Color.FromRgb(140, 41, 129), Color.FromRgb(142, 42, 129), Color.FromRgb(144, 42, 129),
				Color.FromRgb(145, 43, 129), Color.FromRgb(147, 43, 128), Color.FromRgb(148, 44, 128), Color.FromRgb(150, 44, 128), Color.FromRgb(152, 45, 128),
				Color.FromRgb(153, 45, 128), Color.FromRgb(155, 46, 127), Color.FromRgb(156, 46, 127), Color.FromRgb(158, 47, 127), Color.FromRgb(160, 47, 127),
				Color.FromRgb(161, 48, 126), Color.FromRgb(163, 48, 126), Color.FromRgb(165, 49, 126), Color.FromRgb(166, 49, 125), Color.FromRgb(168, 50, 125),
				Color.FromRgb(170, 51, 125), Color.FromRgb(171, 51, 124), Color.FromRgb(173, 52, 124), Color.FromRgb(174, 52, 123), Color.FromRgb(176, 53, 123),
				Color.FromRgb(178, 53, 123), Color.FromRgb(179, 54, 122), Color.FromRgb(181, 54, 122), Color.FromRgb(183, 55, 121), Color.FromRgb(184, 55, 121),
				Color.FromRgb(186, 56, 120), Color.FromRgb(188, 57, 120), Color.FromRgb(189, 57, 119), Color.FromRgb(191, 58, 119), Color.FromRgb(192, 58, 118),
				Color.FromRgb(194, 59, 117), Color.FromRgb(196, 60, 117), Color.FromRgb(197, 60, 116), Color.FromRgb(199, 61, 115), Color.FromRgb(200, 62, 115),
				Color.FromRgb(202, 62, 114), Color.FromRgb(204, 63, 113), Color.FromRgb(205, 64, 113), Color.FromRgb(207, 64, 112), Color.FromRgb(208, 65, 111),
				Color.FromRgb(210, 66, 111), Color.FromRgb(211, 67, 110), Color.FromRgb(213, 68, 109), Color.FromRgb(214, 69, 108), Color.FromRgb(216, 69, 108),
				Color.FromRgb(217, 70, 107), Color.FromRgb(219, 71, 106), Color.FromRgb(220, 72, 105), Color.FromRgb(222, 73, 104), Color.FromRgb(223, 74, 104),
				Color.FromRgb(224, 76, 103), Color.FromRgb(226, 77, 102), Color.FromRgb(227, 78, 101), Color.FromRgb(228, 79, 100), Color.FromRgb(229, 80, 100),
				Color.FromRgb(231, 82, 99), Color.FromRgb(232, 83, 98), Color.FromRgb(233, 84, 98), Color.FromRgb(234, 86, 97), Color.FromRgb(235, 87, 96),
				Color.FromRgb(236, 88, 96), Color.FromRgb(237, 90, 95), Color.FromRgb(238, 91, 94), Color.FromRgb(239, 93, 94), Color.FromRgb(240, 95, 94),
				Color.FromRgb(241, 96, 93), Color.FromRgb(242, 98, 93), Color.FromRgb(242, 100, 92), Color.FromRgb(243, 101, 92), Color.FromRgb(244, 103, 92),
				Color.FromRgb(244, 105, 92), Color.FromRgb(245, 107, 92), Color.FromRgb(246, 108, 92), Color.FromRgb(246, 110, 92), Color.FromRgb(247, 112, 92),
				Color.FromRgb(247, 114, 92), Color.FromRgb(248, 116, 92), Color.FromRgb(248, 118, 92), Color.FromRgb(249, 120, 93), Color.FromRgb(249, 121, 93),
				Color.FromRgb(249, 123, 93), Color.FromRgb(250, 125, 94), Color.FromRgb(250, 127, 94), Color.FromRgb(250, 129, 95), Color.FromRgb(251, 131, 95),
				Color.FromRgb(251, 133, 96), Color.FromRgb(251, 135, 97), Color.FromRgb(252, 137, 97), Color.FromRgb(252, 138, 98), Color.FromRgb(252, 140, 99),
				Color.FromRgb(252, 142, 100), Color.FromRgb(252, 144, 101), Color.FromRgb(253, 146, 102), Color.FromRgb(253, 148, 103), Color.FromRgb(253, 150, 104),
				Color.FromRgb(253, 152, 105), Color.FromRgb(253, 154, 106), Color.FromRgb(253, 155, 107), Color.FromRgb(254, 157, 108), Color.FromRgb(254, 159, 109),
				Color.FromRgb(254, 161, 110), Color.FromRgb(254, 163, 111), Color.FromRgb(254, 165, 113), Color.FromRgb(254, 167, 114), Color.FromRgb(254, 169, 115),
				Color.FromRgb(254, 170, 116), Color.FromRgb(254, 172, 118), Color.FromRgb(254, 174, 119), Color.FromRgb(254, 176, 120), Color.FromRgb(254, 178, 122),
				Color.FromRgb(254, 180, 123), Color.FromRgb(254, 182, 124), Color.FromRgb(254, 183, 126), Color.FromRgb(254, 185, 127), Color.FromRgb(254, 187, 129),
				Color.FromRgb(254, 189, 130), Color.FromRgb(254, 191, 132), Color.FromRgb(254, 193, 133), Color.FromRgb(254, 194, 135), Color.FromRgb(254, 196, 136),
				Color.FromRgb(254, 198, 138), Color.FromRgb(254, 200, 140), Color.FromRgb(254, 202, 141), Color.FromRgb(254, 204, 143), Color.FromRgb(254, 205, 144),
				Color.FromRgb(254, 207, 146), Color.FromRgb(254, 209, 148), Color.FromRgb(254, 211, 149), Color.FromRgb(254, 213, 151), Color.FromRgb(254, 215, 153),
				Color.FromRgb(254, 216, 154), Color.FromRgb(253, 218, 156), Color.FromRgb(253, 220, 158), Color.FromRgb(253, 222, 160), Color.FromRgb(253, 224, 161),
				Color.FromRgb(253, 226, 163), Color.FromRgb(253, 227, 165), Color.FromRgb(253, 229, 167), Color.FromRgb(253, 231, 169), Color.FromRgb(253, 233, 170),
				Color.FromRgb(253, 235, 172), Color.FromRgb(252, 236, 174), Color.FromRgb(252, 238, 176), Color.FromRgb(252, 240, 178), Color.FromRgb(252, 242, 180),
				Color.FromRgb(252, 244, 182), Color.FromRgb(252, 246, 184), Color.FromRgb(252, 247, 185), Color.FromRgb(252, 249, 187), Color.FromRgb(252, 251, 189),
				Color.FromRgb(252, 253, 191),			});
			// Gradient from dark purple (68, 1, 84) to yellow (253, 231, 37). Green rises nearly
			// every step. Red first drifts down to about 30 and then climbs to 253 in the last
			// part of the list. Blue peaks at 142 and then falls toward the mid-twenties before
			// ending at 37. Entries are packed many to a line, and line breaks carry no meaning.
			Viridis = new ColorScheme("Viridis", new List<Color>
			{
				Color.FromRgb(68, 1, 84),Color.FromRgb(68, 2, 86),Color.FromRgb(69, 4, 87),Color.FromRgb(69, 5, 89),Color.FromRgb(70, 7, 90),Color.FromRgb(70, 8, 92),Color.FromRgb(70, 10, 93),Color.FromRgb(70, 11, 94),Color.FromRgb(71, 13, 96),Color.FromRgb(71, 14, 97),Color.FromRgb(71, 16, 99),Color.FromRgb(71, 17, 100),Color.FromRgb(71, 19, 101),Color.FromRgb(72, 20, 103),Color.FromRgb(72, 22, 104),Color.FromRgb(72, 23, 105),Color.FromRgb(72, 24, 106),Color.FromRgb(72, 26, 108),Color.FromRgb(72, 27, 109),Color.FromRgb(72, 28, 110),Color.FromRgb(72, 29, 111),Color.FromRgb(72, 31, 112),Color.FromRgb(72, 32, 113),Color.FromRgb(72, 33, 115),Color.FromRgb(72, 35, 116),Color.FromRgb(72, 36, 117),Color.FromRgb(72, 37, 118),Color.FromRgb(72, 38, 119),Color.FromRgb(72, 40, 120),Color.FromRgb(72, 41, 121),Color.FromRgb(71, 42, 122),
Color.FromRgb(71, 44, 122),Color.FromRgb(71, 45, 123),Color.FromRgb(71, 46, 124),Color.FromRgb(71, 47, 125),Color.FromRgb(70, 48, 126),Color.FromRgb(70, 50, 126),Color.FromRgb(70, 51, 127),Color.FromRgb(70, 52, 128),Color.FromRgb(69, 53, 129),Color.FromRgb(69, 55, 129),Color.FromRgb(69, 56, 130),Color.FromRgb(68, 57, 131),Color.FromRgb(68, 58, 131),Color.FromRgb(68, 59, 132),Color.FromRgb(67, 61, 132),Color.FromRgb(67, 62, 133),Color.FromRgb(66, 63, 133),Color.FromRgb(66, 64, 134),Color.FromRgb(66, 65, 134),Color.FromRgb(65, 66, 135),Color.FromRgb(65, 68, 135),Color.FromRgb(64, 69, 136),
Color.FromRgb(64, 70, 136),Color.FromRgb(63, 71, 136),Color.FromRgb(63, 72, 137),Color.FromRgb(62, 73, 137),Color.FromRgb(62, 74, 137),Color.FromRgb(62, 76, 138),Color.FromRgb(61, 77, 138),Color.FromRgb(61, 78, 138),Color.FromRgb(60, 79, 138),Color.FromRgb(60, 80, 139),Color.FromRgb(59, 81, 139),Color.FromRgb(59, 82, 139),Color.FromRgb(58, 83, 139),Color.FromRgb(58, 84, 140),Color.FromRgb(57, 85, 140),Color.FromRgb(57, 86, 140),Color.FromRgb(56, 88, 140),Color.FromRgb(56, 89, 140),Color.FromRgb(55, 90, 140),Color.FromRgb(55, 91, 141),Color.FromRgb(54, 92, 141),
Color.FromRgb(54, 93, 141),Color.FromRgb(53, 94, 141),Color.FromRgb(53, 95, 141),Color.FromRgb(52, 96, 141),Color.FromRgb(52, 97, 141),Color.FromRgb(51, 98, 141),Color.FromRgb(51, 99, 141),Color.FromRgb(50, 100, 142),Color.FromRgb(50, 101, 142),Color.FromRgb(49, 102, 142),Color.FromRgb(49, 103, 142),Color.FromRgb(49, 104, 142),Color.FromRgb(48, 105, 142),Color.FromRgb(48, 106, 142),Color.FromRgb(47, 107, 142),Color.FromRgb(47, 108, 142),Color.FromRgb(46, 109, 142),Color.FromRgb(46, 110, 142),Color.FromRgb(46, 111, 142),Color.FromRgb(45, 112, 142),Color.FromRgb(45, 113, 142),
Color.FromRgb(44, 113, 142),Color.FromRgb(44, 114, 142),Color.FromRgb(44, 115, 142),Color.FromRgb(43, 116, 142),Color.FromRgb(43, 117, 142),Color.FromRgb(42, 118, 142),Color.FromRgb(42, 119, 142),Color.FromRgb(42, 120, 142),Color.FromRgb(41, 121, 142),Color.FromRgb(41, 122, 142),Color.FromRgb(41, 123, 142),Color.FromRgb(40, 124, 142),Color.FromRgb(40, 125, 142),Color.FromRgb(39, 126, 142),Color.FromRgb(39, 127, 142),Color.FromRgb(39, 128, 142),Color.FromRgb(38, 129, 142),Color.FromRgb(38, 130, 142),Color.FromRgb(38, 130, 142),Color.FromRgb(37, 131, 142),Color.FromRgb(37, 132, 142),
Color.FromRgb(37, 133, 142),Color.FromRgb(36, 134, 142),Color.FromRgb(36, 135, 142),Color.FromRgb(35, 136, 142),Color.FromRgb(35, 137, 142),Color.FromRgb(35, 138, 141),Color.FromRgb(34, 139, 141),Color.FromRgb(34, 140, 141),Color.FromRgb(34, 141, 141),Color.FromRgb(33, 142, 141),Color.FromRgb(33, 143, 141),Color.FromRgb(33, 144, 141),Color.FromRgb(33, 145, 140),Color.FromRgb(32, 146, 140),Color.FromRgb(32, 146, 140),Color.FromRgb(32, 147, 140),Color.FromRgb(31, 148, 140),Color.FromRgb(31, 149, 139),Color.FromRgb(31, 150, 139),Color.FromRgb(31, 151, 139),Color.FromRgb(31, 152, 139),
Color.FromRgb(31, 153, 138),Color.FromRgb(31, 154, 138),Color.FromRgb(30, 155, 138),Color.FromRgb(30, 156, 137),Color.FromRgb(30, 157, 137),Color.FromRgb(31, 158, 137),Color.FromRgb(31, 159, 136),Color.FromRgb(31, 160, 136),Color.FromRgb(31, 161, 136),Color.FromRgb(31, 161, 135),Color.FromRgb(31, 162, 135),Color.FromRgb(32, 163, 134),Color.FromRgb(32, 164, 134),Color.FromRgb(33, 165, 133),Color.FromRgb(33, 166, 133),Color.FromRgb(34, 167, 133),Color.FromRgb(34, 168, 132),Color.FromRgb(35, 169, 131),Color.FromRgb(36, 170, 131),Color.FromRgb(37, 171, 130),Color.FromRgb(37, 172, 130),
Color.FromRgb(38, 173, 129),Color.FromRgb(39, 173, 129),Color.FromRgb(40, 174, 128),Color.FromRgb(41, 175, 127),Color.FromRgb(42, 176, 127),Color.FromRgb(44, 177, 126),Color.FromRgb(45, 178, 125),Color.FromRgb(46, 179, 124),Color.FromRgb(47, 180, 124),Color.FromRgb(49, 181, 123),Color.FromRgb(50, 182, 122),Color.FromRgb(52, 182, 121),Color.FromRgb(53, 183, 121),Color.FromRgb(55, 184, 120),Color.FromRgb(56, 185, 119),Color.FromRgb(58, 186, 118),Color.FromRgb(59, 187, 117),Color.FromRgb(61, 188, 116),Color.FromRgb(63, 188, 115),Color.FromRgb(64, 189, 114),Color.FromRgb(66, 190, 113),Color.FromRgb(68, 191, 112),Color.FromRgb(70, 192, 111),Color.FromRgb(72, 193, 110),Color.FromRgb(74, 193, 109),Color.FromRgb(76, 194, 108),Color.FromRgb(78, 195, 107),Color.FromRgb(80, 196, 106),Color.FromRgb(82, 197, 105),Color.FromRgb(84, 197, 104),Color.FromRgb(86, 198, 103),Color.FromRgb(88, 199, 101),Color.FromRgb(90, 200, 100),Color.FromRgb(92, 200, 99),Color.FromRgb(94, 201, 98),Color.FromRgb(96, 202, 96),
Color.FromRgb(99, 203, 95),Color.FromRgb(101, 203, 94),Color.FromRgb(103, 204, 92),Color.FromRgb(105, 205, 91),Color.FromRgb(108, 205, 90),Color.FromRgb(110, 206, 88),Color.FromRgb(112, 207, 87),Color.FromRgb(115, 208, 86),Color.FromRgb(117, 208, 84),Color.FromRgb(119, 209, 83),Color.FromRgb(122, 209, 81),Color.FromRgb(124, 210, 80),Color.FromRgb(127, 211, 78),Color.FromRgb(129, 211, 77),Color.FromRgb(132, 212, 75),Color.FromRgb(134, 213, 73),Color.FromRgb(137, 213, 72),Color.FromRgb(139, 214, 70),Color.FromRgb(142, 214, 69),Color.FromRgb(144, 215, 67),
Color.FromRgb(147, 215, 65),Color.FromRgb(149, 216, 64),Color.FromRgb(152, 216, 62),Color.FromRgb(155, 217, 60),Color.FromRgb(157, 217, 59),Color.FromRgb(160, 218, 57),Color.FromRgb(162, 218, 55),Color.FromRgb(165, 219, 54),Color.FromRgb(168, 219, 52),Color.FromRgb(170, 220, 50),Color.FromRgb(173, 220, 48),Color.FromRgb(176, 221, 47),Color.FromRgb(178, 221, 45),Color.FromRgb(181, 222, 43),Color.FromRgb(184, 222, 41),Color.FromRgb(186, 222, 40),Color.FromRgb(189, 223, 38),Color.FromRgb(192, 223, 37),Color.FromRgb(194, 223, 35),Color.FromRgb(197, 224, 33),
Color.FromRgb(200, 224, 32),Color.FromRgb(202, 225, 31),Color.FromRgb(205, 225, 29),Color.FromRgb(208, 225, 28),Color.FromRgb(210, 226, 27),Color.FromRgb(213, 226, 26),Color.FromRgb(216, 226, 25),Color.FromRgb(218, 227, 25),Color.FromRgb(221, 227, 24),Color.FromRgb(223, 227, 24),Color.FromRgb(226, 228, 24),Color.FromRgb(229, 228, 25),Color.FromRgb(231, 228, 25),Color.FromRgb(234, 229, 26),Color.FromRgb(236, 229, 27),Color.FromRgb(239, 229, 28),Color.FromRgb(241, 229, 29),Color.FromRgb(244, 230, 30),Color.FromRgb(246, 230, 32),Color.FromRgb(248, 230, 33),
Color.FromRgb(251, 231, 35),Color.FromRgb(253, 231, 37)

			});
			// Starts with pure black (0, 0, 0) and steps straight to (1, 7, 10), so the first
			// entry stands apart from the smooth run that follows. The gradient ends at pale
			// yellow (254, 254, 158). Blue levels off around 116, falls to 0 where green is
			// rising, and climbs back to 158 at the end.
			Morgenstemning = new ColorScheme("Morgenstemning", new List<Color>
			{
				Color.FromRgb(0, 0, 0),Color.FromRgb(1, 7, 10),Color.FromRgb(1, 8, 12),Color.FromRgb(1, 9, 13),Color.FromRgb(1, 10, 15),Color.FromRgb(1, 11, 16),Color.FromRgb(1, 12, 18),Color.FromRgb(1, 13, 19),Color.FromRgb(1, 14, 21),Color.FromRgb(2, 15, 22),Color.FromRgb(2, 16, 24),Color.FromRgb(2, 17, 25),Color.FromRgb(2, 17, 27),Color.FromRgb(2, 18, 28),Color.FromRgb(2, 19, 30),Color.FromRgb(3, 20, 31),Color.FromRgb(3, 21, 33),Color.FromRgb(3, 22, 34),Color.FromRgb(3, 23, 36),Color.FromRgb(4, 24, 37),Color.FromRgb(4, 25, 39),Color.FromRgb(4, 26, 40),Color.FromRgb(4, 26, 42),Color.FromRgb(5, 27, 43),Color.FromRgb(5, 28, 45),Color.FromRgb(5, 29, 46),Color.FromRgb(6, 30, 48),Color.FromRgb(6, 31, 49),Color.FromRgb(6, 32, 51),Color.FromRgb(7, 33, 52),Color.FromRgb(7, 34, 54),Color.FromRgb(7, 34, 55),Color.FromRgb(8, 35, 57),Color.FromRgb(8, 36, 58),Color.FromRgb(8, 37, 60),Color.FromRgb(9, 38, 61),Color.FromRgb(9, 39, 63),Color.FromRgb(10, 40, 64),Color.FromRgb(10, 40, 66),Color.FromRgb(11, 41, 67),Color.FromRgb(11, 42, 69),Color.FromRgb(12, 43, 71),Color.FromRgb(12, 44, 72),Color.FromRgb(13, 44, 73),Color.FromRgb(13, 45, 75),Color.FromRgb(14, 46, 76),Color.FromRgb(14, 47, 78),Color.FromRgb(15, 48, 79),Color.FromRgb(16, 48, 81),Color.FromRgb(17, 49, 82),Color.FromRgb(17, 50, 84),Color.FromRgb(18, 50, 85),Color.FromRgb(19, 51, 87),Color.FromRgb(20, 52, 89),Color.FromRgb(21, 52, 90),Color.FromRgb(22, 53, 92),Color.FromRgb(23, 53, 93),Color.FromRgb(24, 53, 95),Color.FromRgb(26, 53, 96),Color.FromRgb(27, 53, 98),Color.FromRgb(29, 53, 99),Color.FromRgb(31, 53, 101),Color.FromRgb(33, 53, 102),Color.FromRgb(35, 53, 103),Color.FromRgb(38, 53, 105),Color.FromRgb(40, 53, 106),Color.FromRgb(43, 53, 107),Color.FromRgb(45, 53, 108),Color.FromRgb(48, 53, 109),Color.FromRgb(51, 53, 110),Color.FromRgb(53, 52, 110),Color.FromRgb(56, 52, 111),Color.FromRgb(59, 52, 112),Color.FromRgb(62, 52, 112),Color.FromRgb(65, 51, 113),Color.FromRgb(68, 51, 113),Color.FromRgb(71, 51, 114),Color.FromRgb(74, 50, 114),Color.FromRgb(77, 50, 115),Color.FromRgb(80, 50, 115),Color.FromRgb(83, 49, 115),Color.FromRgb(86, 49, 115),Color.FromRgb(89, 48, 116),Color.FromRgb(92, 48, 116),Color.FromRgb(95, 47, 116),Color.FromRgb(98, 47, 116),Color.FromRgb(101, 46, 116),Color.FromRgb(104, 45, 116),Color.FromRgb(108, 45, 116),Color.FromRgb(110, 44, 116),Color.FromRgb(113, 43, 116),Color.FromRgb(116, 43, 116),Color.FromRgb(119, 42, 116),Color.FromRgb(122, 42, 116),Color.FromRgb(125, 41, 116),Color.FromRgb(128, 40, 116),Color.FromRgb(130, 40, 116),Color.FromRgb(133, 39, 116),Color.FromRgb(136, 38, 116),Color.FromRgb(139, 38, 116),Color.FromRgb(141, 37, 116),Color.FromRgb(144, 37, 116),Color.FromRgb(147, 36, 115),Color.FromRgb(149, 35, 115),Color.FromRgb(152, 35, 115),Color.FromRgb(154, 34, 115),Color.FromRgb(157, 34, 115),Color.FromRgb(160, 33, 115),Color.FromRgb(162, 32, 115),Color.FromRgb(165, 32, 115),Color.FromRgb(167, 31, 114),Color.FromRgb(170, 31, 114),Color.FromRgb(172, 30, 114),Color.FromRgb(174, 30, 114),Color.FromRgb(177, 29, 114),Color.FromRgb(179, 29, 114),Color.FromRgb(182, 29, 114),Color.FromRgb(184, 28, 113),Color.FromRgb(186, 28, 113),Color.FromRgb(189, 28, 113),Color.FromRgb(191, 28, 113),Color.FromRgb(193, 27, 113),Color.FromRgb(196, 28, 112),Color.FromRgb(198, 28, 112),Color.FromRgb(200, 30, 111),Color.FromRgb(203, 31, 110),Color.FromRgb(205, 33, 109),Color.FromRgb(207, 35, 108),Color.FromRgb(210, 37, 107),Color.FromRgb(212, 39, 106),Color.FromRgb(214, 42, 104),Color.FromRgb(216, 45, 103),Color.FromRgb(218, 48, 101),Color.FromRgb(220, 51, 100),Color.FromRgb(222, 54, 98),Color.FromRgb(224, 57, 97),Color.FromRgb(225, 61, 95),Color.FromRgb(227, 64, 93),Color.FromRgb(229, 68, 91),Color.FromRgb(230, 72, 90),Color.FromRgb(232, 75, 88),Color.FromRgb(233, 79, 86),Color.FromRgb(234, 83, 84),Color.FromRgb(236, 87, 82),Color.FromRgb(237, 90, 80),Color.FromRgb(238, 94, 78),Color.FromRgb(239, 98, 75),Color.FromRgb(240, 102, 73),Color.FromRgb(241, 107, 71),Color.FromRgb(242, 111, 69),Color.FromRgb(242, 115, 66),Color.FromRgb(243, 119, 64),Color.FromRgb(244, 123, 62),Color.FromRgb(244, 127, 59),Color.FromRgb(245, 131, 57),Color.FromRgb(245, 135, 54),Color.FromRgb(245, 139, 52),Color.FromRgb(246, 143, 50),Color.FromRgb(246, 146, 47),Color.FromRgb(247, 150, 45),Color.FromRgb(247, 154, 43),Color.FromRgb(247, 157, 40),Color.FromRgb(247, 161, 38),Color.FromRgb(247, 164, 36),Color.FromRgb(248, 168, 33),Color.FromRgb(248, 171, 31),Color.FromRgb(248, 175, 29),Color.FromRgb(248, 178, 27),Color.FromRgb(248, 181, 25),Color.FromRgb(248, 184, 23),Color.FromRgb(248, 188, 21),Color.FromRgb(248, 191, 19),Color.FromRgb(249, 194, 17),Color.FromRgb(249, 196, 15),Color.FromRgb(249, 199, 13),Color.FromRgb(249, 202, 11),Color.FromRgb(249, 205, 10),Color.FromRgb(249, 208, 8),Color.FromRgb(249, 210, 7),Color.FromRgb(249, 213, 5),Color.FromRgb(250, 215, 4),Color.FromRgb(250, 218, 3),Color.FromRgb(250, 220, 2),Color.FromRgb(250, 223, 1),Color.FromRgb(250, 225, 0),Color.FromRgb(251, 227, 0),Color.FromRgb(251, 230, 1),Color.FromRgb(251, 232, 2),Color.FromRgb(251, 234, 4),Color.FromRgb(252, 236, 7),Color.FromRgb(252, 239, 10),Color.FromRgb(252, 241, 13),Color.FromRgb(252, 242, 17),Color.FromRgb(253, 244, 21),Color.FromRgb(253, 246, 25),Color.FromRgb(253, 247, 30),Color.FromRgb(253, 249, 34),Color.FromRgb(254, 250, 39),Color.FromRgb(254, 251, 44),Color.FromRgb(254, 252, 49),Color.FromRgb(254, 253, 55),Color.FromRgb(254, 254, 61),Color.FromRgb(254, 254, 67),Color.FromRgb(255, 254, 73),Color.FromRgb(255, 254, 79),Color.FromRgb(255, 254, 86),Color.FromRgb(255, 254, 92),Color.FromRgb(255, 254, 98),Color.FromRgb(254, 254, 104),Color.FromRgb(254, 254, 110),Color.FromRgb(254, 254, 115),Color.FromRgb(254, 254, 120),Color.FromRgb(254, 254, 124),Color.FromRgb(254, 254, 129),Color.FromRgb(254, 254, 133),Color.FromRgb(254, 254, 137),Color.FromRgb(254, 254, 142),Color.FromRgb(254, 254, 146),Color.FromRgb(254, 254, 150),Color.FromRgb(254, 254, 154),Color.FromRgb(254, 254, 158)
			});
			// 40 entries. Index 0 is black, followed by dark blues that reach (0, 35, 255) at
			// index 6. Green then rises to cyan (0, 245, 245) at index 12, and the greens run into
			// pure yellow (255, 255, 0) at index 25. After that green falls through oranges to
			// pure red (255, 0, 0) at index 39.
			Rainbow = new ColorScheme("Rainbow", new List<Color>
			{
			Color.FromRgb(0,0,0),Color.FromRgb(34,39,90),Color.FromRgb(51,45,135),Color.FromRgb(69,48,192),Color.FromRgb(46,44,213),Color.FromRgb(23,40,234),Color.FromRgb(0,35,255),Color.FromRgb(0,72,255),Color.FromRgb(0,108,255),Color.FromRgb(0,146,255),Color.FromRgb(0,182,255),Color.FromRgb(0,218,250),Color.FromRgb(0,245,245),Color.FromRgb(6,244,220),Color.FromRgb(12,232,195),Color.FromRgb(18,221,165),Color.FromRgb(23,210,135),Color.FromRgb(29,198,105),Color.FromRgb(35,187,75),Color.FromRgb(69,182,58),Color.FromRgb(104,186,44),Color.FromRgb(138,200,25),Color.FromRgb(167,214,19),Color.FromRgb(197,228,13),Color.FromRgb(226,241,6),Color.FromRgb(255,255,0),Color.FromRgb(255,241,0),Color.FromRgb(255,227,0),Color.FromRgb(255,213,0),Color.FromRgb(255,199,0),Color.FromRgb(255,186,0),Color.FromRgb(255,172,0),Color.FromRgb(255,159,0),Color.FromRgb(255,145,0),Color.FromRgb(255,134,0),Color.FromRgb(255,122,0),Color.FromRgb(255,103,0),Color.FromRgb(255,84,0),Color.FromRgb(255,65,0),Color.FromRgb(255,0,0)
			});
			// 40 entries. Indices 0 to 3 are all black. Index 4 jumps to grey 90, and each later
			// entry adds 5 per channel; for example index 10 is 90 + 5 × 6 = 120. White (255) is
			// reached at index 37 and repeated at 38 and 39, so the lowest and highest positions
			// map to flat black and flat white.
			Greyscale = new ColorScheme("Greyscale", new List<Color>
			{
				Color.FromRgb(0,0,0),Color.FromRgb(0,0,0),Color.FromRgb(0,0,0),Color.FromRgb(0,0,0),
				Color.FromRgb(90,90,90),Color.FromRgb(95,95,95),Color.FromRgb(100,100,100),Color.FromRgb(105,105,105),Color.FromRgb(110,110,110),Color.FromRgb(115,115,115),Color.FromRgb(120,120,120),Color.FromRgb(125,125,125),Color.FromRgb(130,130,130),
				Color.FromRgb(135,135,135),Color.FromRgb(140,140,140),Color.FromRgb(145,145,145),Color.FromRgb(150,150,150),Color.FromRgb(155,155,155),Color.FromRgb(160,160,160),Color.FromRgb(165,165,165),Color.FromRgb(170,170,170),Color.FromRgb(175,175,175),
				Color.FromRgb(180,180,180),Color.FromRgb(185,185,185),Color.FromRgb(190,190,190),Color.FromRgb(195,195,195),Color.FromRgb(200,200,200),Color.FromRgb(205,205,205),Color.FromRgb(210,210,210),Color.FromRgb(215,215,215),Color.FromRgb(220,220,220),Color.FromRgb(225,225,225),Color.FromRgb(230,230,230),
				Color.FromRgb(235,235,235),Color.FromRgb(240,240,240),Color.FromRgb(245,245,245),Color.FromRgb(250,250,250),Color.FromRgb(255,255,255),Color.FromRgb(255,255,255),Color.FromRgb(255,255,255)
			});
			// 40 entries, with pure black at index 20 as the midpoint. Indices 0 to 11 run from
			// light blue (193, 243, 255) to deep blue (0, 30, 210), and 12 to 19 pass through
			// purples down to (60, 9, 70). From index 21 on, reds brighten from (90, 0, 0) to
			// (242, 0, 0) at index 30, turn orange and yellow, and end at white at index 39.
			PlusMinus = new ColorScheme("Plus/Minus", new List<Color>() {
				Color.FromRgb(193,243,255), Color.FromRgb(177,222,255), Color.FromRgb(160,200,255), Color.FromRgb(144,178,255), Color.FromRgb(128,156,255), Color.FromRgb(112,134,255), Color.FromRgb(96,112,255), Color.FromRgb(80,90,255), Color.FromRgb(64,68,255), Color.FromRgb(30,30,255),
				Color.FromRgb(15,30,235), Color.FromRgb(0,30,210),

				Color.FromRgb(63,20,183), Color.FromRgb(99,19,161), Color.FromRgb(110,18,150), Color.FromRgb(120,17,135), Color.FromRgb(111,16,120), Color.FromRgb(94,13,110), Color.FromRgb(77,11,90), Color.FromRgb(60,9,70),

				Color.FromRgb(0,0,0), Color.FromRgb(90,0,0), Color.FromRgb(110,0,0), Color.FromRgb(130,0,0), Color.FromRgb(150,0,0), Color.FromRgb(170,0,0), Color.FromRgb(190,0,0), Color.FromRgb(210,0,0), Color.FromRgb(220,0,0),
				Color.FromRgb(230,0,0), Color.FromRgb(242,0,0), Color.FromRgb(250,52,0), Color.FromRgb(255,96,0), Color.FromRgb(255,120,0), Color.FromRgb(255,144,0), Color.FromRgb(255,168,0), Color.FromRgb(255,192,0), Color.FromRgb(255,224,0), Color.FromRgb(255,255,170), Color.FromRgb(255,255,255)
			});
			// 40 entries. Index 0 is black, and blue rises by 32 per step to (0, 0, 255) at index
			// 8. Red and green are then added 16 at a time up to (224, 224, 255) at index 22.
			// Index 23 switches to (255, 224, 224), and the reds lose green and blue in uneven
			// steps until pure red (255, 0, 0) at index 39. The blue half is therefore longer than
			// the red half.
			HotCold = new ColorScheme("Hot/Cold", new List<Color>() {
				Color.FromRgb(0,0,0), Color.FromRgb(0,0,32), Color.FromRgb(0,0,64), Color.FromRgb(0,0,96), Color.FromRgb(0,0,128), Color.FromRgb(0,0,160), Color.FromRgb(0,0,192), Color.FromRgb(0,0,224), Color.FromRgb(0,0,255), Color.FromRgb(16,16,255), Color.FromRgb(32,32,255),
				Color.FromRgb(48,48,255), Color.FromRgb(64,64,255), Color.FromRgb(80,80,255), Color.FromRgb(96,96,255), Color.FromRgb(112,112,255), Color.FromRgb(128,128,255), Color.FromRgb(144,144,255), Color.FromRgb(160,160,255), Color.FromRgb(176,176,255), Color.FromRgb(192,192,255),
				Color.FromRgb(208,208,255), Color.FromRgb(224,224,255), Color.FromRgb(255,224,224), Color.FromRgb(255,208,208), Color.FromRgb(255,192,192), Color.FromRgb(255,176,176), Color.FromRgb(255,160,160), Color.FromRgb(255,144,144), Color.FromRgb(255,128,128),
				Color.FromRgb(255,128,128), Color.FromRgb(255,112,112), Color.FromRgb(255,96,96), Color.FromRgb(255,84,84), Color.FromRgb(255,72,72), Color.FromRgb(255,60,60), Color.FromRgb(255,48,48), Color.FromRgb(255,36,36), Color.FromRgb(255,18,18), Color.FromRgb(255,0,0)
			});
			// 13 unrelated colours, not a gradient, so neighbouring entries contrast sharply; for
			// example purple (106, 61, 154) is followed by light blue (166, 206, 227). The last
			// two entries are black and white.
			Lines = new ColorScheme("Lines", new List<Color>() {
				Color.FromRgb(106,  61, 154),
				Color.FromRgb(166, 206, 227),
				Color.FromRgb(227,  26,  28),
				Color.FromRgb(255, 255, 153),
				Color.FromRgb( 31, 120, 180),
				Color.FromRgb(178, 223, 138),
				Color.FromRgb( 51, 160,  44),
				Color.FromRgb(251, 154, 153),
				Color.FromRgb(253, 191, 111),
				Color.FromRgb(255, 127,   0),
				Color.FromRgb(202, 178, 214),
				Color.FromRgb(  0,   0,   0),
				Color.FromRgb(255, 255, 255)
			});
			// The WPF Colors class is fully qualified because inside this class a bare "Colors"
			// resolves to the Colors property, which has no Black or ForestGreen member. That
			// property is also not accessible from a static constructor.
			Binary = new ColorScheme("Binary", new List<Color> { System.Windows.Media.Colors.Black, System.Windows.Media.Colors.ForestGreen });
			// Must remain the last statement, since the array copies the four references as they
			// are at this moment. The element order here is the order in which the defaults appear
			// to any caller enumerating them.
			DefaultColorSchemes = new[] { Rainbow, Greyscale, PlusMinus, HotCold };
		}
	}
}
