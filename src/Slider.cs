/*
 * Scroll bar whose knob updates also set an optional numbers sprite frame to Value×10 truncated;
 * 0.37 shows frame 3.
 */
using UnityEngine;

public class Slider : ScrollBar
{
    [SerializeField] Sprite m_spriteNumbers;
	
    protected override void UpdateKnobPosition ()
    {
        base.UpdateKnobPosition();
        if(m_spriteNumbers != null)
		    m_spriteNumbers.frame = (int)(Value * 10f);
    }
}
