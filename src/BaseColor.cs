/*
 * Names the text colours of the GUI. Each value is an index into GUIM.colorlist, so DrawText looks
 * the colour up directly.
 */
public enum BaseColor
{
	White = 0,
	Black = 1,
	Red = 2,
	Gray = 3,
	Blue = 4,
	Yellow = 5,
	Orange = 6,
	Green = 7,
	LightGray = 8,
	LightGray2 = 9,
	LightBlue = 10,
	LightRed4 = 11
}
