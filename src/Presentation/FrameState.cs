/*
 * Display states of a frame; Default equals zero.
 */
namespace SolmeTix.Presentation
{
	public enum FrameState
	{
		Default			= 0,
		VisibleEnabled	= 1,
		VisibleDisabled	= 2,
		Invisible		= 3,
	}
}
