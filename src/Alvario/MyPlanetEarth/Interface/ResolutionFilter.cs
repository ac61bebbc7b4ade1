using System.Collections.Generic;
using System.Linq;

namespace Alvario.MyPlanetEarth.Interface
{
    using UnityEngine;
    
    public static class ResolutionFilter
    {
        // Maximum amount of resolutions that can be shown in the dropdown
        private static int maxAmount = 12;
        
        private static float[] allowedAspectRatios = {16f/12f, 3f/2f, 16f/10f, 16f/9f, 64f/27f, 43f/18f, 12f/5f, 32f/9f};
        
        // Used for making sure the width and height are even, we don't need every possible resolution
        private static int smallestDivisor = 10;
        
        public static List<Resolution> GetResolutions() {
            // Keep the resolutions in a list so we can add and remove
            var possibleResolutions = new List<Resolution>();
            
            // The resolutions are sorted with the lowest first
            foreach ( var res in Screen.resolutions.Reverse() ) { // Reverse the resolution, so we always have the highest first
                // If we haven't added a resolution with the current size before
                if ( possibleResolutions.Any( x => x.width == res.width && x.height == res.height ) == false ) { 
                    // The aspect ratio matches some of our stored aspect ratios
                    if( allowedAspectRatios.Any( x => x.IsEqual( (float)res.width/(float)res.height, 0.0001f ) ) ) {
                        // To make sure they are evenly divisible
                        if ( res.width % smallestDivisor == 0 && res.height % smallestDivisor == 0 ) {
                            possibleResolutions.Add( res ); // Store the unique resolution that follows our constraints
                            if ( possibleResolutions.Count >= maxAmount ) {
                                break;
                            }
                        }
                    }
                }
            }
            
            return possibleResolutions;
        }
    }
}
