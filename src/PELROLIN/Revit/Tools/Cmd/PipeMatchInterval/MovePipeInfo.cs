using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;


namespace PELROLIN.Revit.Tools.Cmd.PipeMatchInterval
{
    /// <summary>
    /// Holds one pipe's data for alignment. Offset is the amount handed to Move, and Distance is
    /// measured before the move, so set Distance first and derive Offset from it.
    /// </summary>
    public class MovePipeInfo
    {
        /// <summary>
        /// 移動すPipe
        /// </summary>
        public Pipe PipeToMove { get; set; }
        /// <summary>
        /// 移動先のPipeと交差点
        /// </summary>
        public XYZ InterPt { get; set; }
        /// <summary>
        /// Second intersection point kept beside InterPt, presumably with Z set to 0; it is stored
        /// separately and does not replace InterPt.
        /// </summary>
        public XYZ InterZ0Pt { get; set; }
        /// <summary>
        /// Moveに渡す移動量
        /// </summary>
        public double Offset { get; set; }
        /// <summary>
        /// 移動するPipeの直径
        /// </summary>
        public double NormalDiameter { get; set; }
        /// <summary>
        /// 移動するPipeの外径h
        /// </summary>
        public double OuterDia { get; set; }
        /// <summary>
        /// 移動するPipeの外径を整数でラウンド
        /// </summary>
        public double OuterDiaRound { get; set; }
        /// <summary>
        /// 移動するPipeの保温厚
        /// </summary>
        public double InsultionThick { get; set; }
        /// <summary>
        /// 保温を考慮して移動する場合の調整値
        /// </summary>
        public double UserInsultionThick { get; set; }
        /// <summary>
        /// 移動するPipeが金線としたいPipe上の交差点の距離(移動前の状態)
        /// </summary>
        public double Distance { get; set; }
        /// <summary>
        /// 移動するPipeの中心位置が金線±距離１００㎜以内なら0、距離１００以上１０００以下なら1、距離１０００㎜以上なら２
        /// </summary>
        public double DistanceFromCri { get; set; }

        /// <summary>
        /// Integer flag; this class holds its value but does not give it meaning.
        /// </summary>
        public int JudgePipe { get; set; }
    }
}
