/*
 * Runs the transporters that carry money from each owned city to the city before it on the map
 * path. For each city pair, Init caches the path position of the earlier city and the length to
 * the later one. Every frame, Update moves each source city's transporter count toward its
 * TransporterCount and moves the transporters along. A transporter loops over twice the segment:
 * out with money on one side of the path, then back on the other. TriggerTransporter lets waiting
 * transporters load for one frame even without a governor.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransporterController : MonoBehaviour {
    const float EPSILON = .1f;
    const float SPEED = 1;

    public Transporter transporterPrefab;

    private Game game;
    private Map map;

    List<Transporter>[] cityTransporters;
    float[] pathLengths;
    float[] startPositions;
    bool[] triggerTransporter;


    public void Init(Game game) {
        this.game = game;
        map = game.Map;

        // The pair arrays have one entry per city after the first, indexed by cityIndex - 1;
        // triggerTransporter is indexed by cityIndex directly.
        cityTransporters = new List<Transporter>[map.Cities.Length - 1];
        pathLengths = new float[map.Cities.Length - 1];
        startPositions = new float[map.Cities.Length - 1];
        triggerTransporter = new bool[map.Cities.Length];

        for (int i = 0; i < cityTransporters.Length; i++) {
            cityTransporters[i] = new List<Transporter>();
            startPositions[i] = map.GetPathLength(map.Cities[i].poiIndex);
            pathLengths[i] = map.GetPathLength(map.Cities[i + 1].poiIndex) - startPositions[i];
        }
    }

    private void Update() {
        for (int i = 1; i < map.Cities.Length; i++) {
            UpdateCity(map.Cities[i], map.Cities[i - 1]);
        }
    }

    private void UpdateCity(City sourceCity, City targetCity) {
        List<Transporter> transporters = cityTransporters[sourceCity.cityIndex - 1];
        float pathLength = pathLengths[sourceCity.cityIndex - 1];
        float startPos = startPositions[sourceCity.cityIndex - 1];

        // An unowned source city keeps no transporters.
        if (!sourceCity.IsOwned) {
            if (transporters.Count > 0) {
                RemoveTransporters(transporters);
            }
            return;
        }

        int newTransporterCount = sourceCity.TransporterCount;
        // Capacity scales with the round trip: pathLength 5, TransporterCapacity 10 and 2
        // transporters give 2*5*10/2 = 50.
        double capacity =    2 * pathLength * sourceCity.TransporterCapacity / newTransporterCount / SPEED;

        // Only one transporter is added per frame. Having too many removes all of them, and they
        // are then added back one per frame.
        if (transporters.Count < newTransporterCount) {
            AddTransporter(sourceCity, targetCity, transporters, pathLength);
        } else if (transporters.Count > newTransporterCount) {
            RemoveTransporters(transporters);
        }

        // update
        UpdateTransporters(sourceCity, targetCity, transporters, startPos, pathLength, capacity);
    }

    public void TriggerTransporter(City city) {
        triggerTransporter[city.cityIndex] = true;
    }

    private void UpdateTransporters(City sourceCity, City targetCity, List<Transporter> transporters, float startPos, float pathLength, double capacity) {
        float frameLength = pathLength - .2f;
        float lastProgress = 0;

        // The ideal spacing splits the loop evenly. A transporter speeds up by 10% when too far
        // behind the one before it and slows by 10% when too close, and the changed speed carries
        // on down the list this frame.
        float targetDistance = 2 * frameLength / transporters.Count;
        float transportSpeed = SPEED * (float)sourceCity.TransportSpeedEffect * (triggerTransporter[sourceCity.cityIndex] ? 1 : 1);
        bool forceTriggerTransporter = triggerTransporter[sourceCity.cityIndex];
        // The trigger is consumed here, so it acts for one frame only.
        triggerTransporter[sourceCity.cityIndex] = false;

        for (int i = 0; i < transporters.Count; i++) {
            Transporter transporter = transporters[i];
            float progress = transporter.Progress;
            if (i > 0) {
                float distance = (lastProgress - progress + 2 * frameLength) % (2 * frameLength);
                if (distance > (targetDistance + EPSILON)) {
                    transportSpeed *= 1.1f;
                } else if (distance < (targetDistance - EPSILON)) {
                    transportSpeed *= .9f;
                }
            }
            float prog = (progress + Time.deltaTime * transportSpeed) % (2 * frameLength);

            // load transporter money
            if (progress >= 0 && progress < frameLength && transporter.Money == 0) {
                // On the outbound leg, an empty transporter loads only with a governor or a
                // trigger. Otherwise, or when the city has no money, it stays where it is.
                if (sourceCity.Governor != null || forceTriggerTransporter) {
                    transporter.Money = System.Math.Min(sourceCity.Money, capacity);
                    sourceCity.Money -= transporter.Money;
                    if (transporter.Money == 0) {
                        prog = progress;
                    }
                }  else {
                    prog = progress;
                }
            }

            // unload transporter
            else if (progress >= frameLength && transporter.Money > 0) {
                // On reaching the target end, the transporter hands over its whole load.
                targetCity.Money += transporter.Money;
                transporter.Money = 0;
            }

            progress = prog;

            lastProgress = progress;

            transporter.Progress = progress;

            int plus = 0;
            // The first leg runs from the source end back toward startPos on one side of the path.
            // The return leg runs forward on the other side, offset by EPSILON along the path
            // normal.
            if (progress <= frameLength) {
                progress = startPos + pathLength - EPSILON - progress;
                plus = 1;
            } else {
                progress = startPos + EPSILON + progress - frameLength;
                plus = -1;
            }

            Vector3 position = map.GetPathPosition(progress) + EPSILON * plus * map.GetPathNormal(progress);
            position.z = position.y;
            transporter.Position = position;
        }
    }

    private void AddTransporter(City sourceCity, City targetCity, List<Transporter> transporters, float pathLength) {
        Transporter transporter = Instantiate(transporterPrefab, transform);
        transporter.Progress = 0;
        transporters.Add(transporter);
    }

    private void RemoveTransporters(List<Transporter> transporters) {
        for (int i = 0; i < transporters.Count; i++) {
            Destroy(transporters[i].gameObject);
        }
        transporters.Clear();
    }

    public void ApplyState(GS_TransporterController state) {
        // The state carries no data, so applying it only clears every transporter; UpdateCity then
        // rebuilds them one per frame.
        foreach (var transporters in cityTransporters) {
            foreach (var transporter in transporters) {
                Destroy(transporter.gameObject);
            }
            transporters.Clear();
        }
    }

    public GS_TransporterController GetState() {
        GS_TransporterController state = new GS_TransporterController();
        return state;
    }
}

[System.Serializable]
public class GS_TransporterController {
    
}
