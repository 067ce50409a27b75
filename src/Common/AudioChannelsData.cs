/*
 * Groups three EQModel values for the MusicHidden, MICAHidden and MICBHidden channels.
 */
using BlankApp.Models;


namespace BlankApp.Common
{
    public class AudioChannelsData
    {
        public EQModel MusicHidden { get; set; }
        public EQModel MICAHidden { get; set; }
        public EQModel MICBHidden { get; set; }
    }
}
