/*
 * Sorts the direct children of storyLine, in sibling order, into arrays of ways, cities, obstacles
 * and points of interest, and rebuilds all four arrays on each Assign call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapView : MonoBehaviour {

	public Transform storyLine;

	public GameObject[] pois;
	public CityView[] cities;
	public ObstacleView[] obstacles;
	public Way[] ways;

	public void Assign() {
		var poisL = new List<GameObject>();
		var citiesL = new List<CityView>();
		var obstaclesL = new List<ObstacleView>();
		var waysL = new List<Way>();

		for (int i = 0; i < storyLine.childCount; i++) {
			var prev = i > 0 ? storyLine.GetChild(i - 1) : null;
			var current = storyLine.GetChild(i);
			var next = i + 1 < storyLine.childCount ? storyLine.GetChild(i + 1) : null;

			var cityView = current.GetComponent<CityView>();
			var obstacleView = current.GetComponent<ObstacleView>();
			var way = current.GetComponent<Way>();
			// A child with a Way component counts only as a way, even if it also has a city or
			// obstacle view, and it is kept out of pois.
			if (way != null) {
				waysL.Add(way);
				continue;
			} else if (cityView != null) {
				citiesL.Add(cityView);
			} else if (obstacleView != null) {
				obstaclesL.Add(obstacleView);
			}

			// Every child that is not a way lands in pois, even one with neither view; for
			// example, children way, city, way, obstacle give pois of city and obstacle.
			poisL.Add(current.gameObject);
		}

		this.pois = poisL.ToArray();
		this.cities = citiesL.ToArray();
		this.obstacles = obstaclesL.ToArray();
		this.ways = waysL.ToArray();
	}
}
