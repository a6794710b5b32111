using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace Galsavo.LatencySimulator
{
    public class SimulatorSettings
    {
        /// <summary>
        /// Created on first access to Instance and then reused for the rest of the process.
        /// </summary>
        static SimulatorSettings _instance;

        public static SimulatorSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = LoadInstance();
                }

                return _instance;
            }
        }

        SimulatorSettings()
        {
        }

        double _indirectionFactor;
        public double IndirectionFactor
        {
            get { return _indirectionFactor; }
            set { _indirectionFactor = value; }
        }

        List<LatencyProfile> _profiles;
        public List<LatencyProfile> Profiles
        {
            get { return _profiles; }
            set { _profiles = value; }
        }

        private static SimulatorSettings LoadInstance()
        {
            var settings = new SimulatorSettings();

            try
            {
                // Settings are read from Galsavo\Latency Simulator\Settings.xml under the roaming
                // AppData folder. If that file does not exist, opening it throws, and the catch
                // block gives the fall back configuration.
                string configFileDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Galsavo\Latency Simulator");
                string configFileName = Path.Combine(configFileDir, "Settings.xml");
                using (var s = new FileStream(configFileName, FileMode.Open))
                {
                    var r = new XmlTextReader(s);
                    // With no resolver, DTDs and external entities referenced by the file are
                    // not fetched.
                    r.XmlResolver = null;

                    var serializer = new XmlSerializer(typeof(SimulatorSettings));
                    // If Deserialize throws, settings still points to the instance created
                    // above, so the catch block fills that object in.
                    settings = (SimulatorSettings)serializer.Deserialize(r);
                }
            }
            catch (Exception)
            {
                //A configuration couldn't be loaded, set the fall back configuration
                settings.IndirectionFactor = 6.0;

                // A missing file, or any read or parse failure, replaces the profiles with these four
                // built-in ones.
                // Bandwidth matches the descriptions in kbps (2048 = 2 × 1024 for 2Mbps), and
                // Distance is in miles. The local profile sets neither, so they keep their
                // defaults.
                settings.Profiles = new List<LatencyProfile>();
                settings.Profiles.Add(new LatencyProfile() 
                                {
                                    Name = "Local Computer", 
                                    Description = "Normal speed",
                                });
                settings.Profiles.Add(new LatencyProfile()
                                {
                                    Name = "Domestic broadband", 
                                    Description = "Simulate 2000 miles from server at 2Mbps",
                                    Bandwidth = 2048,
                                    Distance = 2000,
                                    InitialLatency = 50,
                                });
                settings.Profiles.Add(new LatencyProfile()
                                {
                                    Name = "International broadband", 
                                    Description = "Simulate 10000 miles from server at 1Mbps",
                                    Bandwidth = 1024,
                                    Distance = 10000,
                                    InitialLatency = 300,
                                });
                settings.Profiles.Add(new LatencyProfile()
                                {
                                    Name = "International dialup", 
                                    Description = "Simulate 10000 miles from server at 56kbps",
                                    Bandwidth = 56,
                                    Distance = 10000,
                                    InitialLatency = 300,
                                });
            }

            return settings;
        }
    }
}
