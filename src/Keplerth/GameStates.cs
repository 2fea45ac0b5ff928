/*
 * Obsolete; AllState returns a new, empty list on every call.
 */
using System;
using System.Collections.Generic;

namespace Keplerth
{
    [Obsolete]
	public class GameStates
	{
        public static List<GameState> AllState()
		{
            return new List<GameState>();
		}
	}
}
