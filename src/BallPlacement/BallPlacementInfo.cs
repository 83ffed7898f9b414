/*
 * Learns where an opponent places the ball and replays it: recorded serves sit in a ring of ten
 * slots, and recorded shots go into a grid keyed by the player's region (one of 15) and then the
 * opponent's region. The add methods mirror positions to non-negative z before storing. The lookup
 * methods mirror their inputs the same way before reading, and fall back to another filled region
 * through GetRegion and GetNeighbour. The add, get and CanDoPowershot methods all write the shared
 * scratch tempPd. SavePlacementInfo writes serves and cells as three-digit fields ending in
 * semicolons, and LoadPlacementInfo reads entries back in that same order.
 */
using UnityEngine;

namespace BallPlacement
{
    public class BallPlacementInfo
    {
        /// <summary>
        /// Indexed by the player's region, 0 to 14; an entry stays null until data for that region
        /// is stored or loaded.
        /// </summary>
        private PlacementGrid[] positions;
        /// <summary>
        /// Scratch data reused by every add and lookup, so fields a call does not set keep the
        /// values left by the previous call; a serve, for example, keeps the regions of the last
        /// shot.
        /// </summary>
        private PlacementData tempPd;
        /// <summary>
        /// Set to true after each add; nothing in this class clears it.
        /// </summary>
        public bool dataChanged;
        /// <summary>
        /// Ring of ten recorded serves; serveIndex points at the slot written last, or at an empty
        /// slot to fill next.
        /// </summary>
        private PlacementPosition[] serves;
        private int serveIndex;

        public BallPlacementInfo()
        {
            positions = new PlacementGrid[15];
            serves = new PlacementPosition[10];
            tempPd = new PlacementData();
        }

        /// <summary>
        /// Entries must follow the layout SavePlacementInfo writes; see LoadPlacementInfo for the
        /// required order and length.
        /// </summary>
        public BallPlacementInfo(string[] data)
        {
            positions = new PlacementGrid[15];
            serves = new PlacementPosition[10];
            tempPd = new PlacementData();
            LoadPlacementInfo(data);
        }

        private PlacementGrid this[int i]
        {
            get { return positions[i]; }
            set { positions[i] = value;}
        }

        /// <summary>
        /// Mirrors x and z separately so that each is non-negative and leaves y as is, unlike the
        /// shot methods, which negate the whole vector when z is negative.
        /// </summary>
        public void AddServeInfo(Vector3 ballPosition, Vector2 spin)
        {
            if (ballPosition.z < 0)
                ballPosition.z = ballPosition.z * -1;
            if (ballPosition.x < 0)
                ballPosition.x = ballPosition.x * -1;
            tempPd.ballPosition = ballPosition;
            tempPd.spin = spin;
            SetServeInfo(tempPd);
        }

        private void SetServeInfo(PlacementData pd)
        {
            // Serves never allow a powershot; this also overwrites the flag on the shared tempPd.
            pd.canPowershot = false;
            // Advances only when the current slot is filled, so the slot left empty after loading
            // gets filled first; once all ten are filled, each new serve overwrites the oldest,
            // for example index 9 wraps to 0.
            if (serves[serveIndex] != null)
            {
                serveIndex = (serveIndex + 1) % 10;
            }
            if (serves[serveIndex] == null)
            {
                serves[serveIndex] = new PlacementPosition();
            }
            serves[serveIndex].SetData(pd);
            dataChanged = true;
        }

        public void AddPlacementInfo(Vector3 myPosition, Vector3 opponentPosition, Vector3 ballPosition, Vector2 spin, bool canPowershot, bool powershot)
        {
            // Negates the whole vector, so x flips along with z; for example (2, 0, -3) becomes
            // (-2, 0, 3).
            if (myPosition.z < 0)
                myPosition *= -1;
            if (opponentPosition.z < 0)
                opponentPosition *= -1;
            if (ballPosition.z < 0)
                ballPosition *= -1;
            tempPd.playerPosition = PlacementRegionHelpers.Vector3ToPlacementRegion(myPosition);
            tempPd.opponentPosition = PlacementRegionHelpers.Vector3ToPlacementRegion(opponentPosition);
            tempPd.ballPosition = ballPosition;
            tempPd.spin = spin;
            tempPd.canPowershot = canPowershot;
            // Stored as 1 for a powershot, 0 otherwise.
            tempPd.powershot = !powershot ? 0 : 1;

            SetPlacementInfo(tempPd);
            dataChanged = true;
        }

        private void SetPlacementInfo(PlacementData pd)
        {
            // The grid for a player region is created the first time a shot is stored there.
            if (this[pd.playerPosition] == null)
            {
                this[pd.playerPosition] = new PlacementGrid();
            }
            this[pd.playerPosition].SetData(pd);
        }

        public void GetServe(out Vector3 targetPos, out Vector2 spin)
        {
            // With int arguments Random.Range excludes the upper bound, so start is 0 to 9 and the
            // loop checks each of the ten slots once, wrapping; start 7 checks 7, 8, 9, 0 and on
            // to 6.
            int start = Random.Range(0, 10);
            for (int i = start; i < start + 10; i++)
            {
                if (serves[i % 10] != null)
                {
                    targetPos = serves[i % 10].position;
                    spin = serves[i % 10].spin;
                    return;
                }
            }
            // With no serve recorded, the target is the fixed point (5.5, 0, 3.5) with no spin.
            targetPos = Vector3.right * 5.5f + Vector3.forward * 3.5f;
            spin = Vector2.zero;
        }

        public void GetShot(Vector3 myPosition, Vector3 opponentPosition, out Vector3 targetPos, out Vector2 spin)
        {
            if (myPosition.z < 0)
                myPosition *= -1;
            if (opponentPosition.z < 0)
                opponentPosition *= -1;

            int p = -1, o = -1, s = -1;
            tempPd.playerPosition = PlacementRegionHelpers.Vector3ToPlacementRegion(myPosition);
            tempPd.opponentPosition = PlacementRegionHelpers.Vector3ToPlacementRegion(opponentPosition);
            
            // GetRegion may put a neighbouring region in place of either the player's or the
            // opponent's region.
            if (GetRegion(tempPd, ref p, ref o))
            {
                if (this[p][o].GetRandomShot(ref s))
                {
                    targetPos = this[p][o][s].position;
                    // Each spin axis is scaled by its own random factor from 0 to 1; a stored spin
                    // of (0.8, -0.4) with factors 0.5 and 1 gives (0.4, -0.4).
                    spin = Vector2.right * Random.value * this[p][o][s].spin.x + Vector2.up * Random.value * this[p][o][s].spin.y;
                }
                else
                {
                    // With no usable shot, the target is the mirrored myPosition and there is no
                    // spin.
                    targetPos = myPosition;
                    spin = Vector2.zero;
                }
            }
            else
            {
                targetPos = myPosition;
                spin = Vector2.zero;
            }
        }

        public bool CanDoPowershot(Vector3 myPosition, Vector3 opponentPosition, Vector3 targetPos)
        {
            if (myPosition.z < 0)
                myPosition *= -1;
            if (opponentPosition.z < 0)
                opponentPosition *= -1;
            if (targetPos.z < 0)
                targetPos *= -1;

            int p = -1, o = -1;
            tempPd.playerPosition = PlacementRegionHelpers.Vector3ToPlacementRegion(myPosition);
            tempPd.opponentPosition = PlacementRegionHelpers.Vector3ToPlacementRegion(opponentPosition);

            if (GetRegion(tempPd, ref  p, ref o))
            {
                // A chance of zero never allows a powershot.
                if (this[p][o].powershotChance == 0)
                    return false;
                return Random.value < this[p][o].powershotChance;
            }
            else
                return Random.value > .25f;
        }

        /// <summary>
        /// Tries the exact regions first and returns true with p and o set to regions that hold
        /// data. If the player's region is empty, or its grid has no entry for the opponent's
        /// region, it searches neighbours; false means no region at that level held data.
        /// </summary>
        private bool GetRegion(PlacementData pd, ref int p, ref int o)
        {
            // Check if we have data
            if (this[pd.playerPosition] == null)
            {                
                if (!GetNeighbour(positions, pd.playerPosition, out p))
                    return false;
            }
            else
                p = pd.playerPosition;

            if (this[p][pd.opponentPosition] == null)
            {
                if (!GetNeighbour(this[p].opponentPositions, pd.opponentPosition, out o))
                    return false;
            }
            else
                o = pd.opponentPosition;
            return true;
        }

        /// <summary>
        /// Treats the 15 regions as three groups of five (region / 5). It steps a whole group at a
        /// time, then moves one place within the starting group, wrapping in each, until it hits a
        /// non-null entry or comes back to the start. From 7 it checks 12, 2, 8, 13, 3, 9, 14, 4,
        /// 5, 10, 0, 6, 11, 1, then returns false with newRegion equal to 7.
        /// </summary>
        private bool GetNeighbour<T>(T[] collection, int initialRegion, out int newRegion)
        {
            int currentRegion = initialRegion;
            do
            {
                currentRegion += 5;
                if (currentRegion >= 15)
                    currentRegion -= 15;
                if (currentRegion / 5 == initialRegion / 5)
                {
                    currentRegion++;
                    // Wraps within the group of five; from 9 the step gives 10, which goes back to
                    // 5.
                    if (currentRegion % 5 == 0)
                        currentRegion -= 5;
                }
                if (currentRegion == initialRegion)
                {
                    newRegion = initialRegion;
                    return false;
                }
            }
            while (collection[currentRegion] == null);
            newRegion = currentRegion;
            return true;
        }

        /// <summary>
        /// Writes ten serve entries, then 225 cell entries ordered by player region and then
        /// opponent region, each ending in a semicolon; an empty slot or cell writes only the
        /// semicolon.
        /// </summary>
        public string SavePlacementInfo()
        {
            if (positions == null)
                return null;
            string info = string.Empty;
            int i;
            for (i = 0; i < 10; i++)
            {
                if (serves[i] != null)
                {
                    // Maps a coordinate from -13..13 to 0..200, rounded to three digits: x = 0
                    // gives 100 and x = 13 gives 200. Spin maps -1..1 to 0..100.
                    info += ((serves[i].position.x * 0.5f + 6.5f) / 6.5f * 100f).ToString("000");
                    info += ((serves[i].position.z * 0.5f + 6.5f) / 6.5f * 100f).ToString("000");
                    info += ((serves[i].spin.x * 0.5f + 0.5f) * 100f).ToString("000");
                    info += ((serves[i].spin.y * 0.5f + 0.5f) * 100f).ToString("000");
                }
                info += ";";
            }
            int playerRegion;
            int opponentRegion;
            for (playerRegion = 0; playerRegion < 15; playerRegion++)
            {
                for (opponentRegion = 0; opponentRegion < 15; opponentRegion++)
                {
                    if (this[playerRegion] != null && this[playerRegion][opponentRegion] != null)
                    {
                        // The count and the chance (as a percentage) are clamped to 999 so each
                        // field stays three characters long.
                        info += Mathf.Clamp(this[playerRegion][opponentRegion].powershots, 0, 999).ToString("000");
                        info += Mathf.Clamp((int)(this[playerRegion][opponentRegion].powershotChance * 100), 0, 999).ToString("000");
                        // Null shot slots are skipped, so on reload the kept shots fill the lowest
                        // indices.
                        for (i = 0; i < 8; i++)
                        {
                            if (this[playerRegion][opponentRegion][i] != null)
                            {
                                info += ((this[playerRegion][opponentRegion][i].position.x * 0.5f + 6.5f) / 6.5f * 100f).ToString("000");
                                info += ((this[playerRegion][opponentRegion][i].position.z * 0.5f + 6.5f) / 6.5f * 100f).ToString("000");
                                info += ((this[playerRegion][opponentRegion][i].spin.x * 0.5f + 0.5f) * 100f).ToString("000");
                                info += ((this[playerRegion][opponentRegion][i].spin.y * 0.5f + 0.5f) * 100f).ToString("000");
                            }
                        }
                    }
                    info += ";";
                }
            }
            return info;
        }

        /// <summary>
        /// Treats data[0..9] as serves and each later entry i as the cell for player region (i -
        /// 10) / 15 and opponent region (i - 10) % 15; i = 42 gives regions 2 and 2. Entries of
        /// length 0 or 1 are left empty, and past the early return at least ten entries are needed.
        /// </summary>
        public void LoadPlacementInfo(string[] data)
        {
            if (data == null || data.Length <= 1)
                return;
            
           int i;
           int playerRegion;
           int opponentRegion;
           int index;
            for (i = 0; i < 10; i++)
            {
                if (data[i].Length > 1)
                {
                    string[] stuff = SplitIntoThree(data[i]);
                    serves[i] = new PlacementPosition();
                    // Reverses the save mapping: 100 gives 0 and 200 gives 13; for spin, 0 gives
                    // -1 and 100 gives 1.
                    serves[i].position = Vector3.right * ((((float)int.Parse(stuff[0]) / 100f) * 6.5f - 6.5f) * 2f) + Vector3.forward * ((((float)int.Parse(stuff[1]) / 100f) * 6.5f - 6.5f) *2f);
                    serves[i].spin = new Vector2(((float)int.Parse(stuff[2]) / 100f - 0.5f) * 2f, ((float)int.Parse(stuff[3]) / 100f - 0.5f) * 2f);
                }
                else if (serveIndex == 0)
                {
                    // While serveIndex is still zero, the index of an empty slot is taken, so the
                    // next SetServeInfo writes there.
                    serveIndex = i;
                }
            }
            for (i = 10; i < data.Length; i++)
            {
                if (data[i].Length > 1)
                {
                    string[] stuff = SplitIntoThree(data[i]);
                    playerRegion = (i - 10) / 15;
                    opponentRegion = (i - 10) % 15;
                    if (this[playerRegion] == null)
                    {
                        this[playerRegion] = new PlacementGrid();
                    }
                    if (this[playerRegion][opponentRegion] == null)
                    {
                        this[playerRegion][opponentRegion] = new OpponentPosition();
                    }
                    this[playerRegion][opponentRegion].powershots = int.Parse(stuff[0]);
                    this[playerRegion][opponentRegion].powershotChance = (float)int.Parse(stuff[1]) / 100f;

                    // Fields 0 and 1 are the count and the chance; each shot then takes four
                    // fields starting at index 2, and the loop stops at the first shot missing any
                    // of its four, so ten fields hold two shots.
                    for (int j = 0; j < 8; j++)
                    {
                        index = j * 4 + 2;
                        if (index + 3 < stuff.Length)
                        {
                            this[playerRegion][opponentRegion][j] = new PlacementPosition();
                            this[playerRegion][opponentRegion][j].position = Vector3.right * ((((float)int.Parse(stuff[index]) / 100f) * 6.5f - 6.5f) * 2f) + Vector3.forward * ((((float)int.Parse(stuff[index + 1]) / 100f) * 6.5f - 6.5f) * 2f);
                            this[playerRegion][opponentRegion][j].spin = new Vector2(((float)int.Parse(stuff[index + 2]) / 100f - 0.5f) * 2f, ((float)int.Parse(stuff[index + 3]) / 100f - 0.5f) * 2f);
                        }
                        else
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Cuts s into consecutive three-character fields and drops one or two leftover characters;
        /// "1234567" gives "123" and "456".
        /// </summary>
        public string[] SplitIntoThree(string s)
        {
            string[] returnValue = new string[s.Length/ 3]; //Since al numbers are 3 chars this should be fine
            for (int i = 0; i < returnValue.Length; i++)
            {
                returnValue[i] = s.Substring(i * 3, 3);
            }
            return returnValue;
        }
    }
}
