// Stand-in for Virtual Controls Suite (Bit By Bit Studios): VCButtonNgui, the button made of NGUI widgets.
// It behaves as VCButtonBase (see there for how a host or test presses it). Not the suite's code.
public class VCButtonNgui : VCButtonBase
{
}
