/*
 * Tags recorded game events: changes in used and unused space, forest, unemployment, shortages,
 * trash, traffic and building totals, plus consumer requests and accepted trades.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public enum EventDataRecordType
    {
        UNUSED_SPACE_CHANGE,
        USED_SPACE_CHANGE,
        FOREST_CHANGE,
        UNEMPLOYMENT_CHANGE, 
        POPULATION_SHORTAGE_CHANGE,
        ENERGY_SHORTAGE_CHANGE,
        TRASH_CHANGE,
        TRAFFIC_CHANGE,
        CONSUMER_REQUEST_ACCEPTED,
        CONSUMER_REQUEST_DENIED,
        EXPORT_TRADE_ACCEPTED,
        IMPORT_TRADE_ACCEPTED,
        TOTAL_BUILDINGS_CHANGE
    }
}
