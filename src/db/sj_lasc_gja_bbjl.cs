/*
 * Holds nine string properties and nothing else; with no DefaultValue initializers, every property
 * of a new instance is null.
 */
namespace db
{
    public class sj_lasc_gja_bbjl
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string bblx { get; set; }
        public string bbbh { get; set; }
        public string bzsm { get; set; }
        public string repidea { get; set; }
        public string seeinfo { get; set; }
        public string servgrp { get; set; }
        public string testgroup { get; set; }
    }
}
