namespace EpayrollServiceLibrary
{
	using System.Data;
	using System.Collections.Generic;
	using System.Text;

    using Lorrerex.eSolution.ePayroll.BO;

    using System.ServiceModel;

    [ServiceContract]
    interface IBankSubmissionBAL
    {
        [OperationContract]
        StringBuilder Generate(Dictionary<string, object> param, object[] objList, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataTable Get_CompaniesBanks_By_CompanyCode(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataTable Get_OUT_D_H(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataTable GetZakatAllowance(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// GetFormulaCode is the only operation here without a token. Its sb argument travels by
        /// value, so the caller must use the returned StringBuilder; changes to the one it passed
        /// never come back.
        /// </summary>
        [OperationContract]
        StringBuilder GetFormulaCode(Dictionary<string, object> param, DataTable dt, StringBuilder sb);

        [OperationContract]
        DataTable Get_OUTDSK_IBG_H(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Update_OUTDSK_IBG_D(Dictionary<string, object> columns, Dictionary<string, object> conditions, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet Get_OUTDSK_IBG_D(Dictionary<string, object> columns,AccessToken accessToken);
    }
}
