/*
 * Tags a scene object with the section type it represents.
 */
using UnityEngine;

public class SectionPiece : MonoBehaviour
{
	public ESectionType m_eSectionType;

}
