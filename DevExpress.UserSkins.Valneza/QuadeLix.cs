namespace DevExpress.UserSkins.Valneza {
    public class QuadeLix {
        /// <summary>
        /// The class holds no state, so every property returns the same constant data for any
        /// instance.
        /// </summary>
        public QuadeLix() { }
        /// <summary>
        /// Each getter builds a new two-element array on every read, so changing a returned array
        /// does not affect later reads; index 1 is index 0 lowercased with a period added.
        /// </summary>
        public string[] SkinInfo1 {
            get {
                string[] ret = new string[2];
                ret[0] = "Norma Standard";
                ret[1] = "norma standard.";
                return ret;
            }
        }	
        /// <summary>
        /// Underscores and digits are kept as they are in index 1; only the letters change case.
        /// </summary>
        public string[] SkinInfo2 {
            get {
                string[] ret = new string[2];
                ret[0] = "NSTD2_Default";
                ret[1] = "nstd2_default.";
                return ret;
            }
        }
        public string[] SkinInfo3 {
            get {
                string[] ret = new string[2];
                ret[0] = "Norma Pro";
                ret[1] = "norma pro.";
                return ret;
            }
        }		
        public string[] SkinInfo4 {
            get {
                string[] ret = new string[2];
                ret[0] = "NEX_Default";
                ret[1] = "nex_default.";
                return ret;
            }
        }		
        public string[] SkinInfo5 {
            get {
                string[] ret = new string[2];
                ret[0] = "Norma Expert Black";
                ret[1] = "norma expert black.";
                return ret;
            }
        }
        /// <summary>
        /// This is the last of the six pairs, and it follows the same lowercase-plus-period pattern
        /// as the others.
        /// </summary>
        public string[] SkinInfo6 {
            get {
                string[] ret = new string[2];
                ret[0] = "Norma Expert";
                ret[1] = "norma expert.";
                return ret;
            }
        }
  }
}
