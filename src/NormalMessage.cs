/*
 * Chat row type with no members of its own; it uses ChatMessageBase unchanged.
 */
using UnityEngine;

public class NormalMessage : ChatMessageBase
{

}
