/*
 * Declares an empty class with no members.
 */
using UnityEngine;

namespace BelvoLia
{
    class SoundEffect
    {
    }
}
