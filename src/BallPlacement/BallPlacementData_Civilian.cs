/*
 * Records an opponent's observed shots so they can be picked again later. PlacementGrid holds 15
 * OpponentPosition slots indexed by opponentPosition, and each slot keeps its last 8 shots in a
 * ring along with a running average of powershot value. A PlacementData record passes down through
 * the three SetData methods, which create any missing entries on the way. PlacementRegionHelpers
 * converts between a region index on a 5-column, 3-row grid and a point on the court.
 */
using System;
using UnityEngine;

namespace BallPlacement
{
    static class PlacementRegionHelpers
    {
        /// <summary>
        /// Column spacing and row depth are computed once from CourtBoundsData when the class is
        /// first used.
        /// </summary>
        static internal float xOffset = CourtBoundsData.CourtInSingles.width/3f;
        static internal float yOffset = CourtBoundsData.CourtInSingles.yMax/2f;

        static internal Vector3 PlacementRegionToVector3(int region)
        {
            // Column is region%5 and row is region/5, so columns centre at -2 to +2 xOffset and
            // rows at 0.5, 1.5 and 2.5 yOffset. Example: region 7 gives x 0 and z 1.5*yOffset.
            return new Vector3( (region%5)*xOffset-(xOffset*2f), 0f, (region/5)*yOffset+(yOffset*.5f) );
        }

        static internal int Vector3ToPlacementRegion(Vector3 position)
        {
            int regionZ = 0;
            // Anything beyond two rows is row 2. Otherwise the cast truncates toward zero, so any
            // z between -yOffset and yOffset falls in row 0.
            if(position.z>yOffset*2f)
                regionZ = 10;
            else
                regionZ = ((int)(position.z/yOffset))*5;

            // The cut-offs lie halfway between the column centres above, so each region's point
            // maps back to it. Example: x 0 and z 1.5*yOffset give 5+2 = 7.
            if(position.x<-xOffset*1.5f)
                regionZ+=0;
            else if(position.x<-xOffset*.5f)
                regionZ+=1;
            else if(position.x<xOffset*.5f)
                regionZ+=2;
            else if(position.x<xOffset*1.5f)
                regionZ+=3;
            else
                regionZ+=4;

            return regionZ;
        }
    }

    class PlacementGrid
    {
        internal OpponentPosition[] opponentPositions;

        internal PlacementGrid()
        {
            opponentPositions = new OpponentPosition[15];
        }
        internal OpponentPosition this[int i]
        {
            get { return opponentPositions[i]; }
            set { opponentPositions[i] = value; }
        }
        internal void SetData(PlacementData data)
        {
            if(opponentPositions[data.opponentPosition]==null)
                opponentPositions[data.opponentPosition]=new OpponentPosition();
            opponentPositions[data.opponentPosition].SetData(data);
        }
    }

    class OpponentPosition
    {
        internal PlacementPosition[] placementPositions;
        int index;
        internal int powershots;
        internal float powershotChance;

        internal OpponentPosition()
        {
            placementPositions = new PlacementPosition[8];
        }
        internal PlacementPosition this[int i]
        {
            get { return placementPositions[i]; }
            set { placementPositions[i] = value; }
        }

        internal void SetData(PlacementData data)
        {
            if(data.canPowershot)
            {
                if(powershots>0)
                    powershotChance = (powershotChance*powershots+data.powershot)/(powershots+1);
                else
                    powershotChance = data.powershot;
                powershots++;
            }

            // The index moves on only past a filled slot. The first shot lands in slot 0, and
            // after 8 shots the oldest is overwritten.
            if(this[index]!=null)
                index = (index+1)%8;
            if(this[index]==null)
                this[index]=new PlacementPosition();
            this[index].SetData(data);
        }
        internal bool GetRandomShot(ref int slot)
        {
            // The int overload excludes 8, so the scan starts at a random slot from 0 to 7 and
            // wraps around. If all slots are empty, slot is left unchanged.
            var r = UnityEngine.Random.Range(0,8);

            for(int i=0;i<8;i++)
            {
                if(this[(i+r)%8]!=null)
                {
                    slot = (i+r)%8;
                    return true;
                }
            }
            return false;
        }
    }

    class PlacementPosition
    {
        internal Vector3 position = Vector3.zero;
        internal Vector2 spin = Vector2.zero;

        internal void SetData(PlacementData data)
        {
            position = data.ballPosition;
            spin.x = Mathf.Clamp(data.spin.x, -1f, 1f);
            spin.y = Mathf.Clamp(data.spin.y, -1f, 1f);
        }
    }

    class PlacementData
    {
        internal int playerPosition;
        internal int opponentPosition;
        internal Vector3 ballPosition;
        internal Vector2 spin;
        internal bool canPowershot;
        internal float powershot;
    }
}
