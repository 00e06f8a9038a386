/*
 * Chooses ground hit points for a multi-projectile area spell around the summoner. Eight points
 * are placed 20 units from the summoner along fixed directions, and the one with the most players
 * within 25 units becomes the focus. Hit points are then drawn alternately from followers near
 * that focus and from random offsets around it, and rejected offsets are retried. With no enabled
 * followers, points are scattered around the summoner instead.
 */
using UnityEngine;

public class WorzulMultiRangeAreaSpellBook : ElderTrollMultiRangeAreaSpellBook {
	private const float SCAN_MOST_ENEMIES_RANGE = 25;
	/// <summary>
	/// These are four diagonals and four axis directions on the XZ plane. They are normalized
	/// before use, so the diagonals reach the same distance.
	/// </summary>
	Vector3[] dirs = new Vector3[] {new Vector3(1,0,1), new Vector3(-1,0,1), 
        new Vector3(1,0,-1), new Vector3(-1,0,-1), 
        new Vector3(0,0,1), new Vector3(1,0,0), 
        new Vector3(0,0,-1), new Vector3(-1,0,0)};
	float distAwayFromSummoner = 20;


    // FUNCTIONS ===============================================================
    protected override BetterList<Vector3> GetSpellHitLocations(
        int bufferedProjectileCount, CastSpellInfo castSpellInfo, float projectileDamageArea)
    {
		BetterList<Vector3> potentialPositions = GeneratePotentialTargetPositions(castSpellInfo, SummonerController.Get.CachedTransform.position);
		Vector3 positionWhereMostUnits = GetMostUnitsPosition(castSpellInfo, potentialPositions.ToArray(), Vector3.zero);
        BetterList<Vector3>spellHitLocations = new BetterList<Vector3>();
		// j caps total iterations at 10000, because rejected random points decrement i and repeat
		// that slot.
		for (int i = 0, j = 0; i < bufferedProjectileCount && j < 10000; i++, j++) 
        {
			if (PlayerController.EnabledFollowers.size > 0) 
            {
				// Even slots target a random follower within SCAN_MOST_ENEMIES_RANGE of the focus,
				// falling back to a random point when there is none. Odd slots always use a random
				// point.
				if (i % 2 == 0){
					PlayerController[] players = GOKHelper.GetNearByFollowers(SCAN_MOST_ENEMIES_RANGE, positionWhereMostUnits);
					if (players != null && players.Length > 0) 
					{
						PlayerController player = players[GOKHelper.RandomRange(0, players.Length)];
						spellHitLocations.Add(player.CachedTransform.position);
						continue;
					}else{
						i = AddRandomSpellLocations( castSpellInfo,  projectileDamageArea,  positionWhereMostUnits, spellHitLocations, i);
						continue;
					}
				}else{
					i = AddRandomSpellLocations( castSpellInfo,  projectileDamageArea,  positionWhereMostUnits, spellHitLocations, i);
					continue;
				}
			}else{
				// With no followers, the point lies inside a circle of radius areaOfEffect around
				// the summoner and is added without spacing checks.
				Vector2 offSetPos = Random.insideUnitCircle * castSpellInfo.areaOfEffect;
				Vector3 targetPos = (SummonerController.Get.CachedTransform.position + new Vector3(offSetPos.x, 0, offSetPos.y));
				spellHitLocations.Add(targetPos);
				continue;
			}
		}
        return spellHitLocations;
    }
	/// <summary>
	/// Offsets the focus by a random point within areaOfEffect. The point is accepted only if it is
	/// at least projectileDamageArea from every existing point and farther than
	/// projectileDamageArea from the summoner. Otherwise the returned count is one less, so the
	/// caller's i++ retries the same slot.
	/// </summary>
	private int AddRandomSpellLocations(CastSpellInfo castSpellInfo, float projectileDamageArea, Vector3 positionWhereMostUnits, BetterList<Vector3>spellHitLocations, int projectileCount){
		
		Vector2 offSetPos = Random.insideUnitCircle * castSpellInfo.areaOfEffect;
		Vector3 targetPos = (positionWhereMostUnits + new Vector3(offSetPos.x, 0, offSetPos.y));
		if (!IsSpellLocationsStack(spellHitLocations, targetPos) && Vector3.Distance(targetPos, SummonerController.Get.CachedTransform.position) > projectileDamageArea) {
			spellHitLocations.Add(targetPos);
		}else{
			projectileCount = projectileCount -1;
		}
		return projectileCount;
	}
	
	private bool IsSpellLocationsStack(BetterList<Vector3> spellHitLocations, Vector3 currentSpellLocation){
		foreach(Vector3 spellLocation in spellHitLocations) {
			// This compares against the inherited projectileDamageArea field, not the caller's
			// parameter.
			if (Vector3.Distance(spellLocation, currentSpellLocation) < projectileDamageArea) {
				return true;
			}
		}
		return false;
	}
    
    /// <summary>
    /// Gets the position where the most units in the spell locations
    /// </summary>
    private Vector3 GetMostUnitsPosition(CastSpellInfo castSpellInfo, Vector3[] spellLocations, Vector3 previousCastLocation)
    {
        // Calculate total near by units (player)
        int[] totalNearByUnits = new int[spellLocations.Length];
        for (int i = 0; i < spellLocations.Length; i++) 
        {
            Vector3 pos = spellLocations[i];
			// Positions equal to previousCastLocation score -1, so any real count, even 0, beats
			// them. The caller passes Vector3.zero.
			if (pos == previousCastLocation) {
				totalNearByUnits[i] = -1;
			}else{
				PlayerController[] players = GOKHelper.GetNearByPlayers(SCAN_MOST_ENEMIES_RANGE, pos);
				if (players != null && players.Length > 0) 
				{
					totalNearByUnits[i] = players.Length; 
				}else{
					totalNearByUnits[i] = 0; 
				}
			}
        }

        // Check which direction is having the most unit
        int indexOfDirectionHavingMostUnits = -1;
        int highestEnemies = -1;
        for (int i = 0; i < totalNearByUnits.Length; i++) 
        {
            // Strict > keeps the first of tied positions: counts [0, 3, 3] pick index 1.
            if (totalNearByUnits[i] > highestEnemies) 
            {
                highestEnemies = totalNearByUnits[i];
                indexOfDirectionHavingMostUnits = i;
            }
        }
        Vector3 target = Vector3.zero;
        // Random a spell location in case every spell location equals the previous cast location
        if(indexOfDirectionHavingMostUnits == - 1) 
        {
            target = spellLocations[Random.Range(0, spellLocations.Length)];
        } 
        else 
        {
            target = spellLocations[indexOfDirectionHavingMostUnits]; 
        }
        
        return target; 
    }
	private BetterList<Vector3> GeneratePotentialTargetPositions(CastSpellInfo info, Vector3 oriPos)
	{
        BetterList<Vector3> allPositions = new BetterList<Vector3>();
		for (int i = 0; i < dirs.Length; i++) 
		{
			// For example, (1,0,1) normalizes to about (0.707,0,0.707) and scales to about
			// (14.14,0,14.14), 20 units from oriPos.
			Vector3 dir = dirs[i].normalized * distAwayFromSummoner;
			Vector3 targetPos = dir + oriPos;
            allPositions.Add(targetPos);
		}
		return allPositions;
	}
}
