/*
 * Builds the map model from the ordered view objects. Each object with a CityView becomes a City
 * and each with an ObstacleView becomes an Obstacle, both numbered by a shared poiIndex. The Ways
 * form one path of consecutive segments. Path queries find the segment whose running total length
 * reaches the requested distance. Distances at or below zero use the start of the first way, and
 * distances past the end use the end of the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map {
  public PointOfInterest[] PointsOfInterest;
  public City[] Cities;
  public Obstacle[] Obstacles;
  public Way[] Ways;

  public void Init(Game game, MapView view) {
    // Create all pois
    List<PointOfInterest> pois = new List<PointOfInterest>();
    List<City> cities = new List<City>();
    List<Obstacle> obstacles = new List<Obstacle>();
    List<Way> ways = new List<Way>();
    int poiIndex = 0;
    int cityCount = 0;
    int obstacleCount = 0;
    for (int i = 0; i < view.pois.Length; ++i) {
      GameObject poiGameObject = view.pois[i];
      CityView cityView = poiGameObject.GetComponent<CityView>();
      ObstacleView obstacleView = poiGameObject.GetComponent<ObstacleView>();
      if (cityView != null) {
        City city = new City();
        city.cityIndex = cityCount;
        // poiIndex advances for every view entry, so an object with neither component leaves a gap
        // in the numbering.
        city.poiIndex = poiIndex;
        cityCount++;
        // Store
        cities.Add(city);
        pois.Add(city);
        // Init
        city.Init(game);
        cityView.Init(city);
      } else if (obstacleView != null) {
        Obstacle obstacle = new Obstacle();
        obstacle.poiIndex = poiIndex;
        // Equals the number of cities placed before this obstacle, which is the index the next
        // city will get.
        obstacle.nextCityIndex = cityCount;
        obstacle.obstacleIndex = obstacleCount;
        obstacleCount++;
        // Store
        obstacles.Add(obstacle);
        pois.Add(obstacle);
        // Init
        obstacle.Init(game);
        obstacleView.Init(obstacle);
      }
      poiIndex++;
    }
    for (int i = 0; i < view.ways.Length; ++i) {
      Way way = view.ways[i];
      ways.Add(way);
    }

    PointsOfInterest = pois.ToArray();
    Cities = cities.ToArray();
    Obstacles = obstacles.ToArray();
    Ways = ways.ToArray();

    // Depth by Y
    for (int i = 0; i < view.pois.Length; ++i) {
      GameObject world = view.pois[i];
      Vector3 p = world.transform.position;
      p.z = p.y;
      world.transform.position = p;
    }
  }

  public float GetPathLength() {
    float r = 0;
    for (int i = 0; i < Ways.Length; ++i) {
      r += Ways[i].GetLength();
    }
    return r;
  }

  public float GetPathLength(int toPoiIndex) {
    float r = 0;
    // Sums the first toPoiIndex ways; a value above Ways.Length throws IndexOutOfRangeException.
    for (int i = 0; i < toPoiIndex; ++i) {
      r += Ways[i].GetLength();
    }
    return r;
  }

  /// <summary>
  /// Example with ways of length 10 and 20: p = 15 skips the first way (total 10) and stops in the
  /// second (total 30), returning the point 5 along it. p = 40 returns the end of the last way.
  /// Ways must not be empty.
  /// </summary>
  public Vector3 GetPathPosition(float p) {
    float previousLength = 0;
    Vector3 r = Vector3.zero;
    float progress = -1;
    if (p <= 0) {
      // Return Start (no way, no progress)
      r = Ways[0].GetPosition(0);
      progress = 0;
    } else {
      for (int i = 0; i < Ways.Length && progress < 0; ++i) {
        float length = Ways[i].GetLength();
        if (previousLength + length >= p) {
          // Found
          r = Ways[i].GetPosition(p - previousLength);
          progress = (p - previousLength) / length;
        }
        previousLength += length;
      }
      // No way found -> Return End
      if (progress < 0) {
        Way way = Ways[Ways.Length - 1];
        r = way.GetPosition(way.GetLength());
        progress = 1;
      }
    }

    r.z = r.y;
    return r;
  }

  /// <summary>
  /// Same segment search as GetPathPosition, but returns that way's tangent and leaves z unchanged.
  /// </summary>
  public Vector3 GetPathTangent(float p) {
    float previousLength = 0;
    Vector3 r = Vector3.zero;
    bool found = false;
    if (p <= 0) {
      // Return Start (no way, no progress)
      r = Ways[0].GetTangent(0);
      found = true;
    } else {
      for (int i = 0; i < Ways.Length && !found; ++i) {
        float length = Ways[i].GetLength();
        if (previousLength + length >= p) {
          // Found
          r = Ways[i].GetTangent(p - previousLength);
          found = true;
        }
        previousLength += length;
      }
    }

    if (!found) {
      // No way found -> Return End
      Way way = Ways[Ways.Length - 1];
      r = way.GetTangent(way.GetLength());
    }
    return r;
  }

  /// <summary>
  /// Same segment search as GetPathTangent, returning the way's normal instead.
  /// </summary>
  public Vector3 GetPathNormal(float p) {
    float previousLength = 0;
    Vector3 r = Vector3.zero;
    bool found = false;
    if (p <= 0) {
      // Return Start (no way, no progress)
      r = Ways[0].GetNormal(0);
      found = true;
    } else {
      for (int i = 0; i < Ways.Length && !found; ++i) {
        float length = Ways[i].GetLength();
        if (previousLength + length >= p) {
          // Found
          r = Ways[i].GetNormal(p - previousLength);
          found = true;
        }
        previousLength += length;
      }
    }

    if (!found) {
      // No way found -> Return End
      Way way = Ways[Ways.Length - 1];
      r = way.GetNormal(way.GetLength());
    }
    return r;
  }
}
