/// <summary>
/// 九张牌 帮助页面
/// </summary>
public class P9HelpController:GBaseController
{

}
